/*
 * Serializable record built from one column of a CSV grid. Row 0 is the name with spaces removed,
 * and row 1 holds the silver yield numbers. Rows 2 and 3 are parallel lists of loot names and drop
 * rates, which are paired into ItemRate entries.
 */
using System;
using UnityEngine;

[Serializable]
public class GenericValues
{
    [HideInInspector]public string name;
    public int[] silverYieldMinMax;
    public ItemRate[] itemsRate;

    private string[] lootDrop;
    private float[] dropRate;


    public GenericValues(string[,] input, int index)
    { 
        name = input[0, index].Replace(" ", "");

        CSVUtility.TryParseMultipleValuesCell(input[1, index], out silverYieldMinMax, true);
        CSVUtility.TryParseMultipleValuesCell(input[2, index], out lootDrop, true);
        CSVUtility.TryParseMultipleValuesCell(input[3, index], out dropRate, true);

        // The loot list sets the count, so the drop rates need at least as many entries as the
        // loot names.
        itemsRate = new ItemRate[lootDrop.Length];
        for (int i = 0; i < lootDrop.Length; i++)
        {
            itemsRate[i] = new ItemRate(lootDrop[i], dropRate[i]);
        }
    }
}

/// <summary>
/// Pairs one loot name with its drop rate.
/// </summary>
[Serializable]
public class ItemRate
{
    [HideInInspector] public string lootDrop;
    public float dropRate;

    public ItemRate(string lootDrop, float dropRate)
    {
        this.lootDrop = lootDrop;
        this.dropRate = dropRate;
    }
}
