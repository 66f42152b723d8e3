/*
 * Asset that turns a parsed CSV grid into an array of GenericValues and looks them up by name.
 * ProcessValues treats each column of the grid as one record. The lookup ignores case and returns
 * the first match, or null.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/CSV/Example", fileName = "Example")]
public class ExampleCSV : CSVReaderAdvanced
{
    [Header("Example Values")]
    [SerializeField] private GenericValues[] values;

    public GenericValues[] Values => values;

    public GenericValues GetDropSystemValues(string unitName)
    {
        unitName = unitName.ToLower();
        GenericValues debugValue = null;
        for (int i = 0; i < values.Length; i++)
        {
            if (unitName == values[i].name.ToLower())
            {
                debugValue = values[i];
                break;
            }
        }

        return debugValue;
    }
    
    protected override void ProcessValues(string[,] input)
    {
        base.ProcessValues(input);

        // The grid's second dimension counts records, so input[field, record] gives one column per
        // entry.
        values = new GenericValues[input.GetLength(1)];

        for (int i = 0; i < values.Length; i++)
        {
            values[i] = new GenericValues(input, i);
        }
    }
}
