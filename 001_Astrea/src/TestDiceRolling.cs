/*
 * An editor test harness that rolls one die over and over at 100x time scale and tallies which
 * face index comes up. RolledDiceCounters holds the current run, RolledDiceCountersSum accumulates
 * across runs, FirstRolledDiceIndex records each run's first roll, and RolledDiceCountersMacro
 * records which face was first to reach rollingCountLimit. Hitting the limit destroys the die and
 * starts a new run through InitializeTest. OnRollingDiceEnded records one result and either rolls
 * again or restarts.
 */
using System;
using System.Collections.Generic;
using Astrea;
using Astrea.Extensions;
using GalreNia;
using GalreNia.Extensions;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

public class TestDiceRolling : MonoBehaviour
{
    [SerializeField] private GameObject diceInstancePrefab;
    [SerializeField] private Dice diceSO;
    [SerializeField] private TransformReference dice3DSpawnPosition;
    [SerializeField] private ActionInstanceData actionInstanceData;

    /// <summary>
    /// Pairs a face index with how many times it was rolled.
    /// </summary>
    [Serializable]
    public class RolledDiceCounter
    {
        public int Index;
        public int Count;

        public RolledDiceCounter(int Index, int Count)
        {
            this.Index = Index;
            this.Count = Count;
        }
    }
    /// <summary>
    /// Every tally list covers indices 0 to 5 only, so a rolled index outside that range is never
    /// counted.
    /// </summary>
    public List<RolledDiceCounter> FirstRolledDiceIndex = new List<RolledDiceCounter>()
    {
        new RolledDiceCounter(0,0),
        new RolledDiceCounter(1,0),
        new RolledDiceCounter(2,0),
        new RolledDiceCounter(3,0),
        new RolledDiceCounter(4,0),
        new RolledDiceCounter(5,0),
    };
    
    public List<RolledDiceCounter> RolledDiceCounters = new List<RolledDiceCounter>()
    {
        new RolledDiceCounter(0,0),
        new RolledDiceCounter(1,0),
        new RolledDiceCounter(2,0),
        new RolledDiceCounter(3,0),
        new RolledDiceCounter(4,0),
        new RolledDiceCounter(5,0),
    };
    
    public List<RolledDiceCounter> RolledDiceCountersMacro = new List<RolledDiceCounter>()
    {
        new RolledDiceCounter(0,0),
        new RolledDiceCounter(1,0),
        new RolledDiceCounter(2,0),
        new RolledDiceCounter(3,0),
        new RolledDiceCounter(4,0),
        new RolledDiceCounter(5,0),
    };
    /// <summary>
    /// Unlike RolledDiceCounters, this list is never reset, so it sums every run.
    /// </summary>
    public List<RolledDiceCounter> RolledDiceCountersSum = new List<RolledDiceCounter>()
    {
        new RolledDiceCounter(0,0),
        new RolledDiceCounter(1,0),
        new RolledDiceCounter(2,0),
        new RolledDiceCounter(3,0),
        new RolledDiceCounter(4,0),
        new RolledDiceCounter(5,0),
    };

    [SerializeField] private FloatReference zGravityFloatReference;
    [SerializeField] private FloatReference timeToIncreaseGravityFloatReference;

    [SerializeField] private int rollingCountLimit = 500;
    
    /// <summary>
    /// This flag is set again at each run's start, so FirstRolledDiceIndex gets exactly one count
    /// per run.
    /// </summary>
    private bool firstRolling;

    [Button(null, EButtonEnableMode.Always)]
    private void InitializeTest()
    {
        firstRolling = true;
        Debug.Log("InitializeTest()");
        RolledDiceCounters = new List<RolledDiceCounter>()
        {
            new RolledDiceCounter(0,0),
            new RolledDiceCounter(1,0),
            new RolledDiceCounter(2,0),
            new RolledDiceCounter(3,0),
            new RolledDiceCounter(4,0),
            new RolledDiceCounter(5,0),
        };
        // The 100x time scale speeds up the physics rolls. Nothing here restores it.
        Time.timeScale = 100;
        Dice diceSOModded = diceSO.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
        DiceInstance diceInstance = ReferenceSingleton<PoolHandler>.Instance
            .GetObject(diceInstancePrefab.name, dice3DSpawnPosition.value.position)
            .GetComponentInChildren<DiceInstance>();
        diceInstance.SetOriginalDice(diceSOModded);
        diceInstance.Initialize(diceSOModded, actionInstanceData,
            ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, DiceOwnerEnum.PLAYER);
        RollDice(diceInstance);


    }

    private void RollDice(DiceInstance diceInstance)
    {
        diceInstance.SetupDiceToRoll();

        // After the configured delay, global Physics.gravity is replaced with a vector along z
        // only, which affects every rigidbody in the scene.
        InvokeAlternatives.Invoke( ReferenceSingleton<CoroutineHandler>.Instance, timeToIncreaseGravityFloatReference.Value, () => { Physics.gravity = new Vector3(0, 0, zGravityFloatReference.Value); } );



    }

    /// <summary>
    /// Returns a closure bound to this die, so calling it hands that die's result to
    /// OnRollingDiceEnded.
    /// </summary>
    private Action afterRolledAction(DiceInstance diceInstance)
    {
        void Method()
        {
            OnRollingDiceEnded(diceInstance);
        }

        return Method;
    }

    private void OnRollingDiceEnded(DiceInstance diceInstance)
    {
        if (firstRolling)
        {
            firstRolling = false;
            FirstRolledDiceIndex.InteractThroughItems(item =>
            {
                if (item.Index == diceInstance.RolledDiceFaceIndex)item.Count++;
            });
        }

        RolledDiceCounters.InteractThroughItems(item =>
        {
            if (item.Index == diceInstance.RolledDiceFaceIndex)item.Count++;
        });
        RolledDiceCountersSum.InteractThroughItems(item =>
        {
            if (item.Index == diceInstance.RolledDiceFaceIndex)item.Count++;
        });
        // Counts rise by one per roll and are checked after each increment, so the first face to
        // reach exactly rollingCountLimit (for example 500) ends the run and credits its index in
        // the macro list.
        for (int i = 0; i < RolledDiceCounters.Count; i++)
        {
            if (RolledDiceCounters[i].Count == rollingCountLimit)
            {
                RolledDiceCountersMacro.InteractThroughItems(item =>
                {
                    if (item.Index == i)item.Count++;
                });
                // The return after restarting keeps RollDice from running on the destroyed die.
                Destroy(diceInstance.gameObject);
                InitializeTest();
                return;
            }
        }
        // Below the limit, the same die is rolled again.
        RollDice(diceInstance);

    }
}
