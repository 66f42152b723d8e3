/*
 * A CSV reader asset, created from the Data/CSV menu, that stores a dice category and two
 * serialized dice lists. It also holds references to action, tier and character lists that are
 * kept out of serialization.
 */
using System;
using System.Collections.Generic;
using Astrea;
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "DiceGeneratorCSV", menuName = "Data/CSV/DiceGeneratorCSV")]
public class DiceGeneratorCSV : CSVReaderAdvanced
{
    [Header("Dice Cattegory")]
    [SerializeField] private DiceCattegory diceCattegory;

    /// <summary>
    /// These references are not saved with the asset, so each one holds a value only after code
    /// assigns it.
    /// </summary>
    [System.NonSerialized] private BattleActionsList battleActionsList;
    [System.NonSerialized] private DiceTiersList diceTiersList; 
    [System.NonSerialized] private CharactersList charactersList;

    [Header("Dices Lists")]
    [SerializeField] private List<Dice> diceSuccefullyGeneratedList = new List<Dice> { };
    [SerializeField] private List<Dice> diceMissingActionList = new List<Dice> { };
}
