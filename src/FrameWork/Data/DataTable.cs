/*
 * Parses a table's text into rows keyed by their first cell, each row holding one entry per header
 * column, while TableIDs keeps the keys in file order.
 */
using System.Collections.Generic;

/// <summary>
/// One parsed table: rows by key, and the keys in file order.
/// </summary>
public class DataTable : Dictionary<string, SingleData>
{
    public List<string> TableIDs = new List<string>();

    public static DataTable Analysis(string tableName, string text)
    {
        DataTable table = new DataTable();
        string[] lines = text.Replace("\r", "").Split('\n');
        string[] columns = lines[0].Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0)
            {
                continue;
            }
            string[] cells = lines[i].Split('\t');
            SingleData row = new SingleData();
            row.m_tableName = tableName;
            row.m_SingleDataKey = cells[0];
            for (int j = 0; j < columns.Length; j++)
            {
                // A short row pads its missing columns with empty strings, and cells beyond the
                // header are dropped.
                row.Add(columns[j], j < cells.Length ? cells[j] : "");
            }
            // Add throws on a duplicate row key, so row keys must be unique.
            table.Add(row.m_SingleDataKey, row);
            table.TableIDs.Add(row.m_SingleDataKey);
        }
        return table;
    }
}
