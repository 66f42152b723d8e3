/*
 * Puts newly conjured dice into the player's hand. DefaultCast may first fire an extra action
 * through its omen logic. It then picks a die: a named one, a random unlocked die of a set tier
 * with muted dice removed, or GetRandomDice(-1). Unless the dice are removed after battle, the
 * pick is added to the persistent dice pool. DefaultCast also marks the die discovered, spawns
 * diceAmount copies and rolls them, and when the player cast it, it can destroy the die that did
 * the invoking. Spawn3DDice is public, and its callers can override the remove-after-battle
 * choice.
 */
using UnityEngine;
using NaughtyAttributes;
using System.Collections.Generic;

namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "InvokeAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Invoke Action")]
    public class InvokeAction : ChaoticAction {
        [Header("Assets")]
        [SerializeField] private GameObject diceInstance3DPrefab;
        [SerializeField] private ActionInstanceData playerActionInstanceData;
        [SerializeField] private RerollAction rerollAction;

        [Header("Dice")]
        [SerializeField] private bool removeAfterBattle;
        [HideIf("removeAfterBattle")][SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private bool enableSpecificDice;
        [ShowIf("enableSpecificDice")][SerializeField] private string specificDiceName;
        [ShowIf("enableSpecificDice")][SerializeField] private Tag specificDiceTag;
        [ShowIf("enableSpecificDice")][SerializeField] private AllPlayerDicesList allPlayerDicesList;
        [SerializeField] private bool enableSpecificDiceTier;
        [ShowIf("enableSpecificDiceTier")][SerializeField] private DiceTier specificDiceTier;

        [Header("Invoke")]
        [SerializeField] private GalreNia.Variables.GameObjectReference playerGameObjectReference;
        [SerializeField] private bool destroyDieAfterInvoking;
        [SerializeField] private bool invokedDieWontStayOnDrawPoolForTheRestOfTheBattle;
        [SerializeField] private bool dontGetOtherTiersDiscover;
        [SerializeField] private bool enableExtraAction;
        [ShowIf("enableExtraAction")][SerializeField] private BattleAction extraBattleAction;
        [ShowIf("enableExtraAction")][SerializeField] private int extraActionValue;
        [ShowIf("enableExtraAction")][SerializeField] private OmenLogic extraActionOmenLogic;

        public Tag SpecificDiceTag => specificDiceTag;

        public bool DestroyDieAfterInvoking => destroyDieAfterInvoking;
        public bool InvokedDieWontStayOnDrawPoolForTheRestOfTheBattle => invokedDieWontStayOnDrawPoolForTheRestOfTheBattle;
        public bool EnableExtraAction => enableExtraAction;
        public BattleAction ExtraBattleAction => extraBattleAction;
        public int ExtraActionValue => extraActionValue;

        public override void CastAmount(int amount, GameObject source) {
            DefaultCast(source, amount);
        }

        public override void Cast(GameObject source) {
            // A plain cast invokes exactly one die.
            DefaultCast(source, 1);
        }

        private void DefaultCast(GameObject source, int diceAmount)
        {
            Dice dicePicked = new();

            // The extra action fires before any die is picked or spawned.
            if (enableExtraAction)
                extraActionOmenLogic.ActivateOmen(extraBattleAction, extraActionValue, null, source);

            if (enableSpecificDice)
                dicePicked = allPlayerDicesList.GetDice(specificDiceName);
            else if (enableSpecificDiceTier)
            {
                List<Dice> validDices = new();
                // The current character's and any character's unlocked dice of the tier are
                // merged, then muted dice are removed before the random pick.
                validDices = dicesRewardsListsList.GetCurrentCharacterUnlockedDiceTierDiceList(specificDiceTier).diceList.Duplicate();
                validDices.AddRange(dicesRewardsListsList.GetAnyCharacterUnlockedDiceTierDiceList(specificDiceTier).diceList.Duplicate());
                ReferenceSingleton<AssetsReference>.Instance.DiceReward.RemoveCharactersAndChapterMutedDiceFromList(validDices);
                dicePicked = validDices.PickRandom();
            }
            else
                dicePicked = GetRandomDice(-1);

            // The pool, which is hidden in the inspector when removeAfterBattle is set, only grows
            // for dice that stay after battle.
            if (!removeAfterBattle)
                dicePool.IncreaseDiceAmount(dicePicked);

            CheckDiceDiscovered(dicePicked);

            Spawn3DDice(dicePicked, diceAmount);

            // Only a player-cast invoke can destroy the die currently being cast.
            if (source == ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject && destroyDieAfterInvoking)
                (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance).DestroyDiceDisposeAction();
        }

        private void CheckDiceDiscovered(Dice dicePicked)
        {
            // The picked die is treated as a PlayerDice, and it is reported to the reward lists
            // only when it is still undiscovered.
            if ((dicePicked as PlayerDice).CompendiumItemState == CompendiumItemState.Undiscovered)
            {
                List<Dice> dices = new();
                dices.Add(dicePicked);
                dicesRewardsListsList.DiceDiscovered(dices, dontGetOtherTiersDiscover);
            }
        }

        /// <summary>
        /// Each iteration builds its own pair of instances: diceCopy goes into play, and
        /// originalDice, made from the copy, is stored as the die's original. When
        /// enableExternalRemoveAfterBattle is true, externalRemoveAfterBattle replaces the field;
        /// for example, Spawn3DDice(d, 2, true, false) adds two dice that stay after battle
        /// whatever removeAfterBattle says.
        /// </summary>
        public void Spawn3DDice(Dice dicePicked, int diceAmount = 1, bool enableExternalRemoveAfterBattle = false, bool externalRemoveAfterBattle = false)
        {
            List<DiceInstance> diceInstances = new();
            for (int i = 0; i < diceAmount; i++)
            {
                Dice diceCopy = dicePicked.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
                Dice originalDice = diceCopy.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

                diceCopy.RemoveAfterBattle = enableExternalRemoveAfterBattle ? externalRemoveAfterBattle : removeAfterBattle;
                originalDice.RemoveAfterBattle = diceCopy.RemoveAfterBattle;

                // The die comes from the object pool at the player's position with Z zeroed, half
                // a unit to the right.
                GameObject diceObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3DPrefab.name, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.transform.position.ZeroZ() + Vector3.right * 0.5f);

                // This finds the first face whose action is chaotic but not an invoke; -1 means
                // there is none.
                int diceInvokeActionfaceIndex = -1;
                for (int j = 0; j < diceCopy.GetDiceFaces().Length; j++)
                    if (diceCopy.GetDiceFaces()[j].BattleAction is ChaoticAction && !(diceCopy.GetDiceFaces()[j].BattleAction is InvokeAction))
                    {
                        diceInvokeActionfaceIndex = j;
                        break;
                    }

                // The chaotic face rolls a random die, whose faces become the base. Non-chaotic
                // faces and invoke faces of the copy are then put back at their own index, so only
                // the other chaotic faces take the random die's face at that index; for example,
                // [Attack, Chaotic, Invoke] with random faces [X0, X1, X2] becomes [Attack, X1,
                // Invoke].
                if (diceInvokeActionfaceIndex > -1)
                {
                    DiceFace[] faces = (diceCopy.GetDiceFaces()[diceInvokeActionfaceIndex].BattleAction as ChaoticAction).GetRandomDice(-1).CopyDiceFacesAsNewInstances();
                    for (int j = 0; j < faces.Length; j++)
                    {
                        DiceFace face = diceCopy.GetDiceFaces()[j];
                        if (!(face.BattleAction is ChaoticAction))
                            faces[j] = face;
                        else if (face.BattleAction is InvokeAction)
                            faces[j] = face;
                    }
                    diceCopy.SetDiceFaces(faces);
                }

                // The hand's current action value modifiers are applied to the copy before it
                // joins the hand.
                diceCopy.ToggleActionValueModifier(ReferenceSingleton<PlayerDiceHandHolder>.Instance.ActionValueModifiers);

                DiceInstance diceInstance = diceObject.GetComponent<DiceInstance>();
                // The original is set before the instance is added to the hand and initialized
                // with the copy.
                diceInstance.SetOriginalDice(originalDice);
                ReferenceSingleton<PlayerDiceHandHolder>.Instance.AddDiceInstanceToHand(diceInstance, diceCopy);
                diceInstance.Initialize(diceCopy, playerActionInstanceData, playerGameObjectReference.value, DiceOwnerEnum.PLAYER);
                diceInstances.Add(diceInstance);
            }
            // All spawned dice are rolled together after the loop.
            ReferenceSingleton<DiceRollingHandler>.Instance.RollDieWithDieSetup(diceInstances);
        }
    }
}
