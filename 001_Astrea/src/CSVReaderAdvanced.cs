/*
 * Loads a CSV file from disk, at the path set in the inspector, into a rectangular string grid for
 * subclasses. ReadCSV is an inspector button that reads the whole file. ParseCSV walks it one
 * character at a time with a quoted flag and builds rows of cells. ProcessValues then receives the
 * grid; the base version only logs its size.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Base of the CSV-driven data assets: reads the sheet at csvPath into a grid, [row, column], and
/// hands it to ProcessValues.
/// </summary>
public abstract class CSVReaderAdvanced : ScriptableObject
{
    [Header("CSV")]
    [SerializeField] private string csvPath;

    [Button]
    public void ReadCSV()
    {
        ProcessValues(ParseCSV(File.ReadAllText(csvPath)));
    }

    protected virtual void ProcessValues(string[,] input)
    {
        Debug.Log(name + ": read " + input.GetLength(0) + " rows and " + input.GetLength(1) + " columns.");
    }

    /// <summary>
    /// Cells are split by commas; a quoted cell may hold commas, line breaks and doubled quotes.
    /// Short rows are padded with empty cells.
    /// </summary>
    private static string[,] ParseCSV(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;

        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];

            if (quoted)
            {
                // Inside quotes a doubled quote is one literal quote, and the index skips the
                // second one; "a""b" gives a"b.
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = false;
                }
                else
                {
                    cell.Append(c);
                }
            }
            else if (c == '"')
            {
                // A quote outside a quoted stretch opens one and is not kept, so a quote in the
                // middle of a cell also starts quoting.
                quoted = true;
            }
            else if (c == ',')
            {
                row.Add(cell.ToString());
                cell.Clear();
            }
            else if (c == '\n' || c == '\r')
            {
                // \r\n counts as a single break, and a lone \r or \n also ends the row. An empty
                // line therefore yields a row with one empty cell.
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(cell.ToString());
                cell.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else
            {
                cell.Append(c);
            }
        }

        // The last row is kept only if it holds something, so a trailing newline adds no empty
        // row.
        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }

        // The width is that of the longest row. With rows of 3 and 2 cells the grid has 3 columns,
        // and the short row's third cell becomes "".
        int columns = 0;
        for (int i = 0; i < rows.Count; i++)
        {
            columns = Mathf.Max(columns, rows[i].Count);
        }

        string[,] grid = new string[rows.Count, columns];
        for (int r = 0; r < rows.Count; r++)
        {
            for (int c = 0; c < columns; c++)
            {
                grid[r, c] = c < rows[r].Count ? rows[r][c] : "";
            }
        }

        return grid;
    }
}
