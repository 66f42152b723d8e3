/*
 * Drives a compendium dice browser. One dropdown picks a source: a character's reward dice, the
 * event dice or the hex dice. A second dropdown filters that list by tier or sorts it by localized
 * name. LoadCharacterDiceFilter builds originalDiceList, and LoadTierFilter derives
 * currentDiceList from it and groups it by compendium state. PopulateDices then returns old items
 * to the pool and spawns new ones 20 per frame on a shared coroutine handler. Hover uses a delayed
 * show routine and a short exit routine. populateCompleted gates hovering and defers mod reloads
 * until spawning ends.
 */
using Astrea;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DiceCanvas : MonoBehaviour
{
    #region Variables

    #region Components

    [Header("Components")]
    [SerializeField] CompendiumDicePreview previewCanvas;
    [SerializeField] Canvas diceCanvasCanvas;

    #endregion

    #region Prefab

    [Header("Prefab")]
    [SerializeField] DiceItem prefabDiceItem;
    [SerializeField] Transform content;

    #endregion
    
    #region Text Mesh Pro

    [Header("TextMeshPro")]
    [SerializeField] TextMeshProUGUI title;
    [SerializeField] TextMeshProUGUI subTitle;

    #endregion
    
    #region Dices Data

    [Header("Dice Data")]
    [SerializeField] DiceTiersList tierOrder;
    [SerializeField] CharactersList charactersOrder;
    [SerializeField] HexDiceList hexDices;
    [SerializeField] EventDiceList eventDiceList;
    [SerializeField] DicesRewardsListsList allDicesRewards;
    [SerializeField] AllPlayerDicesList allPlayerDicesList;
    [SerializeField] PlayerDice orionSolarCradle;
    [SerializeField] PlayerDice[] orionNotRewardDices;

    #endregion
    
    #region Dropdowns
    
    [Header("Dropdowns")]
    [SerializeField] TMP_Dropdown listDiceDropdown;
    [SerializeField] TMP_Dropdown tierDropdown;

    #endregion

    #region Scrollbar

    [Header("Scrollbar")]
    [SerializeField] Scrollbar scrollbar;

    #endregion

    #region Mouse Over Preview

    [Header("MouseOver Preview")]
    [SerializeField] GalreNia.Variables.FloatReference mouseOverDelay;

    #endregion

    #region Canvas Listeners

    [Header("Listener")]
    [SerializeField] GameObject canvasDiceListener;

    #endregion

    /// <summary>
    /// Unfiltered dice of the selected source; currentDiceList is rebuilt from it on every tier
    /// change, so filters never compound.
    /// </summary>
    List<PlayerDice> currentDiceList;
    List<PlayerDice> originalDiceList;
    /// <summary>
    /// Parallel to currentDiceList by index; it is sized before spawning, so slots past the current
    /// chunk stay null until their frame runs.
    /// </summary>
    DiceItem[] currentDiceItems;
    int currentCharacterIndex;
    /// <summary>
    /// Mirrors the tier dropdown, except that for character index 0 LoadTierFilter stores the
    /// dropdown index plus one, because that character's dropdown omits diceTiers[0].
    /// </summary>
    int currentTierIndex = -1;

    DiceItem currentDiceItem;

    int totalDices;
    
    Coroutine coroutineMouseOver;
    Coroutine coroutineMouseExit;

    const int COUNT_SPAWN = 20;

    bool backButtonClicked;
    bool languageChanged;
    bool populateCompleted = false;
    bool isHoveringDiceItem;

    int discoveredDiceCount = 0;
    /// <summary>
    /// Set when a mod loads mid-population; SpawnInChunksRoutine consumes it once spawning ends.
    /// </summary>
    bool reloadAllDiceForModdingWhenPopulateIsOver = false;
    
    /// <summary>
    /// Runs on the shared CoroutineHandler rather than on this component, so PopulateDices stops it
    /// there before starting another.
    /// </summary>
    Coroutine coroutineSpawnInChunks;

    /// <summary>
    /// Values are tier indices after the shift in LoadTierFilter. With five entries in
    /// tierOrder.diceTiers, a character past index 0 lists All, five tiers, then A-Z at 6 and Z-A
    /// at 7. Character 0 lists four tiers, so its A-Z sits at 5 and becomes 6 after the increment.
    /// </summary>
    enum OrderName { Normal = 6, Inversed = 7 }

    #endregion

    /// <summary>
    /// Dropdowns are built first, because LoadCharacterDiceFilter rebuilds the tier list and
    /// SetSubTitle reads listDiceDropdown options at currentCharacterIndex.
    /// </summary>
    public void Initialize()
    {
        InitializeDropdowns();

        currentTierIndex = 0;
        totalDices = allPlayerDicesList.GetAllPlayerDiceTotalWithoutTutorialAndDebug();
        SetTitleText(totalDices);
        LoadCharacterDiceFilter(currentCharacterIndex);

        // The handler only sets a flag; DiceTabPressed refreshes items, tier options and title the
        // next time the tab opens.
        ReferenceSingleton<LocalizationManager>.Instance.OnLanguageChanged += () => { languageChanged = true; };
    }

    public void DiceTabPressed()
    {
        diceCanvasCanvas.enabled = true;

        // Mouse users get the remembered item clicked again; joystick users do not.
        if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed && currentDiceItem)
            currentDiceItem.OnClick();

        // Clearing the flag re-enables the hover handling that OnCompendiumBackButtonPressed
        // suspended.
        backButtonClicked = false;
        previewCanvas.ShowLastDice();

        if (languageChanged)
        {
            languageChanged = false;
            UpdateCanvas();
        }

        InvokeAlternatives.InvokeAfterFrame(this, () => { scrollbar.size = 0; });
    }

    public void OtherTabPressed()
    {
        previewCanvas.HideDicePreview();
        diceCanvasCanvas.enabled = false;
    }

    /// <summary>
    /// Used only for a pending language change: reloads each spawned item, rebuilds the tier
    /// dropdown with localized tier names and redraws the title.
    /// </summary>
    void UpdateCanvas()
    {
        ReloadAllDices();
        InitializeTierDropdown();
        SetTitleText(totalDices);
    }

    public bool IsDiceListPopulated() => populateCompleted;
    public void HideDicePreview() => previewCanvas.HideDicePreview();

    /// <summary>
    /// Shows the localized "Dice" string with discovered and total counts, e.g. 40 discovered of
    /// 120 gives "(40/120)" after the label.
    /// </summary>
    void SetTitleText(int totalDicesCount) => title.text = string.Format("{0} ({1}/{2})",
        ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Dice"), allPlayerDicesList.GetAllPlayerDiceDiscoveredTotal(), totalDicesCount);
    
    void ReloadAllDices()
    {
        if (currentDiceItems == null) return;

        for(int i = 0; i < currentDiceItems.Length; i++)
            currentDiceItems[i].Reload();
    }
    
    void InitializeDropdowns()
    {
        InitializeDiceDropdown();
        InitializeTierDropdown();
    }

    /// <summary>
    /// Options run All, then tiers, then A-Z, with Z-A only for character sources. Character 0
    /// skips diceTiers[0]. Event and hex sources get only All and A-Z.
    /// </summary>
    void InitializeTierDropdown()
    {
        tierDropdown.ClearOptions();
        tierDropdown.options.Add(new TMP_Dropdown.OptionData(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("All")));
        if (currentCharacterIndex < charactersOrder.charactersList.Length)
        {
            if (currentCharacterIndex == 0)
            {
                for (int i = 1; i < tierOrder.diceTiers.Length; i++)
                    tierDropdown.options.Add(new TMP_Dropdown.OptionData(tierOrder.diceTiers[i].GetLocalizedDiceTier()));
            }
            else
            {
                for(int i = 0; i < tierOrder.diceTiers.Length; i++)
                    tierDropdown.options.Add(new TMP_Dropdown.OptionData(tierOrder.diceTiers[i].GetLocalizedDiceTier()));
            }
        }
        tierDropdown.options.Add(new TMP_Dropdown.OptionData("A-Z"));
        if (currentCharacterIndex < charactersOrder.charactersList.Length)
            tierDropdown.options.Add(new TMP_Dropdown.OptionData("Z-A"));
        // Sets the index without firing onValueChanged, so rebuilding the options does not re-run
        // the filter.
        tierDropdown.SetValueWithoutNotify(currentTierIndex);
        tierDropdown.RefreshShownValue();
    }

    /// <summary>
    /// Entries follow charactersOrder by index, then the event entry and the hex entry, so an index
    /// past the characters selects a non-character source in LoadCharacterDiceFilter.
    /// </summary>
    void InitializeDiceDropdown()
    {
        listDiceDropdown.ClearOptions();

        for(int i = 0; i < charactersOrder.charactersList.Length; i++)
        {
            // Characters passing the CharacterEnum check show the localized neutral label instead
            // of a name.
            if (charactersOrder.charactersList[i].CharacterEnum)
                listDiceDropdown.options.Add(new TMP_Dropdown.OptionData(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedNeutral()));
            else                
            {
                // Orion's name stays hidden behind question marks until that character is
                // unlocked.
                if (charactersOrder.charactersList[i].CharacterName == "Orion")
                {
                    if (charactersOrder.charactersList[i].CharacterProgression.CharacterUnlocked)
                        listDiceDropdown.options.Add(new TMP_Dropdown.OptionData(charactersOrder.charactersList[i].LocalizedCharacterName));
                    else
                        listDiceDropdown.options.Add(new TMP_Dropdown.OptionData(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes()));
                }
                else
                    listDiceDropdown.options.Add(new TMP_Dropdown.OptionData(charactersOrder.charactersList[i].LocalizedCharacterName));
            }
        }
        listDiceDropdown.options.Add(new TMP_Dropdown.OptionData(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("EventBlessingName")));
        // Labelled with the tier of the first hex dice; LINQ First throws if hexDices.dice is
        // empty.
        listDiceDropdown.options.Add(new TMP_Dropdown.OptionData(hexDices.dice.First().DiceTier.GetLocalizedDiceTier()));

        listDiceDropdown.SetValueWithoutNotify(currentCharacterIndex);
        listDiceDropdown.RefreshShownValue();
    }

    public void LoadCharacterDiceFilter(int index)
    {
        // Keeps the same tier selected across sources. From another character, dropdown index 3
        // means diceTiers[2]. For character 0 that tier sits at dropdown index 2, which
        // LoadTierFilter turns back into 3.
        if (index == 0 && currentTierIndex > 0) currentTierIndex--;

        currentCharacterIndex = index;

        if (currentCharacterIndex < charactersOrder.charactersList.Length)
        {
            Character character = charactersOrder.charactersList[currentCharacterIndex];

            originalDiceList = allDicesRewards.GetDiceRewardsList(character).GetAllDice(true).Select(a => (a as PlayerDice)).ToList();

            // Orion's list moves orionSolarCradle to the end: Add still appends it if Remove found
            // nothing. Then it appends orionNotRewardDices.
            if (character.CharacterName == "Orion")
            {
                originalDiceList.Remove(orionSolarCradle);
                originalDiceList.Add(orionSolarCradle);
                originalDiceList.AddRange(orionNotRewardDices);
            }
            tierDropdown.gameObject.SetActive(true);
        }
        else if (index == 7)
        {
            tierDropdown.gameObject.SetActive(false);
            originalDiceList = eventDiceList.dice.Select(a => (a as PlayerDice)).ToList();
        }
        else
        {
            tierDropdown.gameObject.SetActive(false);
            originalDiceList = hexDices.dice.Select(a => (a as PlayerDice)).ToList();
        }

        // A shallow copy, so tier filtering never changes originalDiceList.
        currentDiceList = originalDiceList.Select(a => (a)).ToList();

        // The tier dropdown is rebuilt before filtering because its option set depends on the new
        // source.
        InitializeTierDropdown();
        LoadTierFilter(currentTierIndex);
    }

    /// <summary>
    /// Counts slots, not spawned items, so during chunked spawning it already reports the full list
    /// size.
    /// </summary>
    public int GetCurrentDiceItems()
    {
        if (currentDiceItems != null)
            return currentDiceItems.Length;
        else
            return 0;
    }

    void PopulateDices()
    {
        // Stopping the previous run first keeps two routines from filling the new array and
        // content at once.
        if (coroutineSpawnInChunks != null)
            ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.StopCoroutine(coroutineSpawnInChunks);

        // Old items are handed back to PoolHandler rather than destroyed.
        List<Transform> lastObjects = content.GetChildren();
        for (int i = lastObjects.Count - 1; i >= 0; i--)
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(lastObjects[i].gameObject);

        currentDiceItems = new DiceItem[currentDiceList.Count];
        coroutineSpawnInChunks = ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(SpawnInChunksRoutine(COUNT_SPAWN));

        // The count covers the whole list, not just spawned items, so the subtitle is correct
        // before spawning ends.
        discoveredDiceCount = 0;
        for(int i = 0; i < currentDiceList.Count; i++) {
            if (currentDiceList[i].CompendiumItemState == CompendiumItemState.Discovered) 
                discoveredDiceCount++;
        }
        SetSubTitle();
    }

    /// <summary>
    /// Shows the selected source's dropdown text with discovered and total counts;
    /// OnLanguageChanged calls it again after renaming the options.
    /// </summary>
    void SetSubTitle() => subTitle.text = string.Format("{0} ({1}/{2})", listDiceDropdown.options[currentCharacterIndex].text, discoveredDiceCount, currentDiceList.Count);

    /// <summary>
    /// Spawns countSpawns items per frame. With 45 dice and 20 per chunk, the passes spawn 20, 20,
    /// 5, then 0, and the empty pass ends the loop. The first pass reads child 0 of content when
    /// there is at least one item.
    /// </summary>
    IEnumerator SpawnInChunksRoutine(int countSpawns)
    {
        // Hover handling stays off until the last chunk is in place.
        populateCompleted = false;

        int currentStartIndexChunk = 0;
        bool isFinished = false;
        bool isFirstChunk = true;

        while(!isFinished)
        {
            isFinished = true;
            for (int i = currentStartIndexChunk; i < currentDiceList.Count && i < currentStartIndexChunk + countSpawns; i++)
            {
                PlayerDice dice = currentDiceList[i];

                DiceItem spawnedDiceItem = ReferenceSingleton<PoolHandler>.Instance.GetObject(prefabDiceItem.name, content).GetComponent<DiceItem>();
                currentDiceItems[i] = spawnedDiceItem;
                spawnedDiceItem.SetDice(dice, 1, true);
                spawnedDiceItem.ResetClick();

                isFinished = false;
            }

            // Only after the first chunk, the first item is selected and previewed. Its two
            // description flags are forced for that click and restored 30 frames later from the
            // saved values.
            if (isFirstChunk && currentDiceList.Count > 0)
            {
                isFirstChunk = false;
                DiceItem firstDiceItem = content.GetChild(0).GetComponent<DiceItem>();

                bool disableButtonDescriptionData = firstDiceItem.DisableButtonDescriptionData;
                bool enableActionDescriptionPanel = firstDiceItem.EnableActionDescriptionPanel;
                

                firstDiceItem.SetDisableButtonDescriptionData(true);
                firstDiceItem.SetEnableActionDescriptionPanel(false);
                firstDiceItem.OnClick();
                firstDiceItem.OnMouseOver();
                previewCanvas.OnClickToShowDicePreview(firstDiceItem.Dice, firstDiceItem.CompendiumItemState);
                currentDiceItem = firstDiceItem;

                InvokeAlternatives.InvokeAfterMultipleFrames(this, 30, () =>
                {
                    firstDiceItem.SetDisableButtonDescriptionData(disableButtonDescriptionData);
                    firstDiceItem.SetEnableActionDescriptionPanel(enableActionDescriptionPanel);
                });
            }

            currentStartIndexChunk += countSpawns;
            yield return null;
        }

        // Population end: the scrollbar is set to value 1 and hovering is allowed again.
        tierDropdown.RefreshShownValue();
        scrollbar.value = 1;
        populateCompleted = true;

        // A mod loaded mid-spawn is handled here by reloading the source. Clearing the flag after
        // the call is still early enough, because the new routine yields at least once before
        // reaching this check.
        if (reloadAllDiceForModdingWhenPopulateIsOver)
        {
            LoadCharacterDiceFilter(currentCharacterIndex);
            reloadAllDiceForModdingWhenPopulateIsOver = false;
            // The reload previews the first item again, so the preview is hidden one frame later.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () => { HideDicePreview(); });
        }
    }

    /// <summary>
    /// index is a tier dropdown index: 0 sorts by tier order, the next entries filter to one tier,
    /// and the last ones sort by localized name.
    /// </summary>
    public void LoadTierFilter(int index)
    {
        currentTierIndex = index;

        // Negative indices skip the dropdown update; assigning value here, unlike
        // SetValueWithoutNotify, fires onValueChanged.
        if (currentTierIndex >= 0)
        {
            tierDropdown.value = currentTierIndex;
            tierDropdown.RefreshShownValue();
        }

        // For All the tier sort runs here, and the switch below falls to its default branch, which
        // keeps that order.
        if (currentTierIndex == 0)
            currentDiceList = originalDiceList.OrderBy(a => Array.IndexOf(tierOrder.diceTiers, a.DiceTier)).ToList();
        else if (currentCharacterIndex == 0)
            currentTierIndex++;
        else if(currentCharacterIndex >= charactersOrder.charactersList.Length)
            currentTierIndex = 0;
        
        // With five tiers, indices 1 to 5 filter to diceTiers[index - 1], and 6 and 7 reach the
        // name sorts.
        if (currentTierIndex != 0 && currentTierIndex - 1 < tierOrder.diceTiers.Length)
            currentDiceList = originalDiceList.Where(a => a.DiceTier == tierOrder.diceTiers[currentTierIndex - 1]).ToList();
        else
        {
            switch((OrderName)(currentTierIndex))
            {
                case OrderName.Normal:
                    currentDiceList = originalDiceList.OrderBy(a => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(a.GetNameID())).ToList();
                    break;
                case OrderName.Inversed:
                    // Z-A reverses the A-Z result in place.
                    currentDiceList = originalDiceList.OrderBy(a => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(a.GetNameID())).ToList();
                    currentDiceList.Reverse();
                    break;
                default:
                    Debug.Log("Order name not exists");
                    break;
            }
        }

        // LINQ OrderBy is stable, so grouping by compendium state keeps the tier or name order
        // within each state group.
        currentDiceList = currentDiceList.Select(a => a).OrderBy(a => (int)a.CompendiumItemState).ToList();

        PopulateDices();
    }

    /// <summary>
    /// Selecting the same item again does nothing. Otherwise the previous item's click state is
    /// reset and the preview switches.
    /// </summary>
    public void OnSelectDiceItem(DiceItem diceItem)
    {
        if (diceItem != currentDiceItem)
        {
            if (currentDiceItem != null)
                currentDiceItem.ResetClick();

            currentDiceItem = diceItem;
            previewCanvas.OnClickToShowDicePreview(diceItem.Dice, diceItem.CompendiumItemState);
        }
    }

    /// <summary>
    /// Ignored after the back button or while items are still spawning. Any pending hover or exit
    /// routine is cancelled, so only the newest hover can show a preview.
    /// </summary>
    public void OnMouseOverDiceItem(DiceItem diceItem)
    {
        if (backButtonClicked) return;
        if (!populateCompleted) return;

        if (coroutineMouseOver != null)
        {
            StopCoroutine(coroutineMouseOver);
            coroutineMouseOver = null;
        }
        if (coroutineMouseExit != null)
        {
            StopCoroutine(coroutineMouseExit);
            coroutineMouseExit = null;
        }
        coroutineMouseOver = StartCoroutine(OnMouseOverDiceItemRoutine(diceItem));
    }

    /// <summary>
    /// Counts mouseOverDelay down by frame time. While waiting it also stops any exit routine
    /// started meanwhile, so that routine cannot call ShowLastDice.
    /// </summary>
    IEnumerator OnMouseOverDiceItemRoutine(DiceItem diceItem)
    {
        float countDown = mouseOverDelay.Value;

        isHoveringDiceItem = true;
        
        yield return new WaitUntil(() =>
        {
            if (coroutineMouseExit != null)
            {
                StopCoroutine(coroutineMouseExit);
                coroutineMouseExit = null;
            }
            countDown -= Time.deltaTime; 
            return countDown <= 0;
        });

        isHoveringDiceItem = true;
        previewCanvas.OnMouseOverToShowDicePreview(diceItem.Dice, diceItem.CompendiumItemState);
        coroutineMouseOver = null;
    }

    /// <summary>
    /// Cancels a pending hover preview. 0.125 seconds later it calls ShowLastDice, unless the
    /// canvas was hidden or a new hover has begun.
    /// </summary>
    public void OnMouseExitDiceItem()
    {
        if (backButtonClicked) return;

        isHoveringDiceItem = false;

        if (coroutineMouseOver != null)
        {
            StopCoroutine(coroutineMouseOver);
            coroutineMouseOver = null;
        }
        if (coroutineMouseExit != null)
        {
            StopCoroutine(coroutineMouseExit);
            coroutineMouseExit = null;
        }
        coroutineMouseExit = StartCoroutine(OnMouseExitDiceItemRoutine());
    }

    IEnumerator OnMouseExitDiceItemRoutine()
    {
        yield return new WaitForSeconds(0.125f);
        if (!diceCanvasCanvas.enabled) yield break;
        if (!isHoveringDiceItem) previewCanvas.ShowLastDice();

        coroutineMouseExit = null;
    }

    /// <summary>
    /// Suspends hover handling until DiceTabPressed clears the flag, stops both hover routines and
    /// deactivates the listener object.
    /// </summary>
    public void OnCompendiumBackButtonPressed()
    {
        backButtonClicked = true;

        if (coroutineMouseOver != null)
        {
            StopCoroutine(coroutineMouseOver);
            coroutineMouseOver = null;
        }
        if (coroutineMouseExit != null)
        {
            StopCoroutine(coroutineMouseExit);
            coroutineMouseExit = null;
        }
        previewCanvas.HideDicePreview();
        canvasDiceListener.SetActive(false);
    }

    /// <summary>
    /// Reopening the compendium restores the dice view only if this canvas was still the enabled
    /// tab.
    /// </summary>
    public void OnCompendiumButtonPressed()
    {
        if (diceCanvasCanvas.enabled)
        {
            DiceTabPressed();
            canvasDiceListener.SetActive(true);
        }
    }

    /// <summary>
    /// Rebuilds only the source dropdown and subtitle; tier options and title wait for the
    /// languageChanged flag in DiceTabPressed.
    /// </summary>
    public void OnLanguageChanged()
    {
        InitializeDiceDropdown();
        SetSubTitle();
    }

    /// <summary>
    /// A mod that changes dice reloads the current source at once if spawning is done; otherwise
    /// the reload waits for SpawnInChunksRoutine to finish.
    /// </summary>
    public void OnDiceModificationModLoaded()
    {
        if (populateCompleted)
        {
            LoadCharacterDiceFilter(currentCharacterIndex);
            // Hidden a frame later because the reload previews the first item.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () => { HideDicePreview(); });
        }
        else
            reloadAllDiceForModdingWhenPopulateIsOver = true;
    }
}
