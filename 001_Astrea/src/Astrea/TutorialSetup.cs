using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;

namespace Astrea
{
  [CreateAssetMenu(fileName = "TutorialSetup", menuName = "Data/BattleSceneSetups/TutorialSetup")]
  public class TutorialSetup : BattleSceneSetup
  {
    [Header("Tutorial Handler")]
    [SerializeField] private GameObject tutorialHandlerPrefab;
    
    [Header("Tutorial Dice")] 
    [SerializeField] private List<InventoryItem> tutorialDiceInventoryItems = new List<InventoryItem>();
    [SerializeField] private List<InventoryItem> tutorialDiceToDrawOnFirstTurnInventoryItems = new List<InventoryItem>();
    [SerializeField] private List<InventoryItem> tutorialDiceSecondBattleInventoryItems = new List<InventoryItem>();
    [SerializeField]
    private List<InventoryItem> tutorialDiceToDrawOnFirstTurnSecondBattleInventoryItems = new List<InventoryItem>();

    [Header("Tutorial Virtue")]
    [SerializeField] private Rune[] tutorialRunes = new Rune[] { };

    [Header("Tutorial Battle")]
    [SerializeField]
    private BattleCorruptedAnimals currentBattle;
    [SerializeField]
    private CorruptedAnimalData corruptedAntiquarianCorruptedAnimalData;
    [SerializeField]
    private VoidEvent OnPopulateEnemies;
    [SerializeField]
    private CurrentCorruptedAnimals currentCorruptedAnimals;
    [SerializeField]
    private TransformReference singleEnemyTransformReference;
    private Vector3 singleEnemyPosition
    {
      get { return singleEnemyTransformReference.value.position; }
    }
    [SerializeField]
    private CorruptedAnimalData strongerCorruptedAntiquarian;
    public CorruptedAnimalData StrongerCorruptedAntiquarian
    {
      get { return strongerCorruptedAntiquarian; }
    }

    [SerializeField]
    private PlayerTurnTutorial playerTurnTutorial;
    
    [SerializeField]
    private Dice nonCorruptTutorialDieForDrawFirstTurnSecondBattle;
    [SerializeField]
    private Dice areaCorruptTutorialDieForLastHandPositionSecondBattle;
    public List<InventoryItem> TutorialDiceToDrawOnFirstTurnInventoryItems
    {
      get { return tutorialDiceToDrawOnFirstTurnInventoryItems; }
    }
    
    public List<InventoryItem> TutorialDiceToDrawOnFirstTurnSecondBattleInventoryItems
    {
      get { return tutorialDiceToDrawOnFirstTurnSecondBattleInventoryItems; }
    }
    
    public Dice NonCorruptTutorialDieForDrawFirstTurnSecondBattle
    {
      get { return nonCorruptTutorialDieForDrawFirstTurnSecondBattle; }
    }
    
    public Dice AreaCorruptTutorialDieForLastHandPositionSecondBattle
    {
      get { return areaCorruptTutorialDieForLastHandPositionSecondBattle; }
    }
    public Rune[] TutorialRunes
    {
      get { return tutorialRunes; }
    }

    [Header("Fake Reward")]
    [SerializeField]
    private ClearingReward tutorialFakeClearingReward;


    /// <summary>
    /// Runs the base setup, places a single enemy and hides it, and replaces the draw pool with the
    /// tutorial dice a few frames later.
    /// </summary>
    public override void SetupScene()
    {
      // The fake reward is set before base.SetupScene runs.
      mapHandler.SetClearingReward(tutorialFakeClearingReward, false);
      base.SetupScene();
      Instantiate(tutorialHandlerPrefab);
      
      SetupCorruptedAntiquarian();
      
      ReferenceSingleton<CoroutineHandler>.Instance.Run(SetupSceneCoroutine());
      
      ReferenceSingleton<TurnManager>.Instance.SetPlayerTurnTutorial(playerTurnTutorial);
      // Set after handing the tutorial to the TurnManager, so the first player turn skips its
      // normal start-of-turn step.
      playerTurnTutorial.skipPlayerStartTurn = true;
    }

    private IEnumerator SetupSceneCoroutine()
    {
      // Waits three frames before replacing the draw pool, so the base setup has run for a few
      // frames before the tutorial dice go in.
      yield return InvokeAlternatives.WaitForFrames(3, false);
      SetupPlayerTutorialDice();
    }

    private void SetupCorruptedAntiquarian()
    {
      currentBattle.CorruptedAnimals = new[]
      {
        corruptedAntiquarianCorruptedAnimalData
      };
      OnPopulateEnemies.Raise();
      // Assumes raising OnPopulateEnemies has filled activeCorruptedAnimals at once; if the list
      // is empty, First throws.
      var corruptedAntiquarianTransform = currentCorruptedAnimals.activeCorruptedAnimals.First().transform;
      corruptedAntiquarianTransform.position = singleEnemyPosition;
      // Shifted 10 units right of the single-enemy anchor so the enemy starts off-screen rather
      // than at its normal spot.
      corruptedAntiquarianTransform.position += Vector3.right * 10;

      var spriteControl = corruptedAntiquarianTransform.GetComponent<SpriteControl>();
      // The skeleton transform is moved on its own as well, so it stays lined up with the moved
      // root.
      spriteControl.SkeletonTransform.position = corruptedAntiquarianTransform.position;
      // Hidden after half a second rather than at once, which leaves the enemy active for that
      // brief time after it is populated.
      InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance,0.5f, (() =>
      {
        corruptedAntiquarianTransform.gameObject.SetActive(false);
      }));
    }

    private void SetupPlayerTutorialDice()
    {
      // clear current dice pool
      ReferenceSingleton<AssetsReference>.Instance.DrawPool.InventoryItems.Clear();

      for (int i = 0; i < tutorialDiceInventoryItems.Count; i++)
      {
        // Each entry is copied into a new InventoryItem, so changes made to the draw pool during
        // play do not alter the asset's configured list.
        var tutorialInventoryItem = new InventoryItem(tutorialDiceInventoryItems[i].dice, tutorialDiceInventoryItems[i].amount);
        ReferenceSingleton<AssetsReference>.Instance.DrawPool.InventoryItems.Add(tutorialInventoryItem);
      }

      ReferenceSingleton<AssetsReference>.Instance.DrawPool.UpdateDicePoolText();
    }
    
    public void SetupPlayerTutorialDiceSecondBattle()
    {
      // clear current dice pool
      ReferenceSingleton<AssetsReference>.Instance.DrawPool.InventoryItems.Clear();

      // Unlike the first battle, this does not refresh the dice pool text, so the display keeps
      // its old count until something else updates it.
      for (int i = 0; i < tutorialDiceSecondBattleInventoryItems.Count; i++)
      {
        var tutorialInventoryItem = new InventoryItem(tutorialDiceSecondBattleInventoryItems[i].dice, tutorialDiceSecondBattleInventoryItems[i].amount);
        ReferenceSingleton<AssetsReference>.Instance.DrawPool.InventoryItems.Add(tutorialInventoryItem);
      }
    }
  }
}
