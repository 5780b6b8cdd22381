using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data tables: Assets/Resources/Data/&lt;TableName&gt;.txt, tab-separated, the first line names the
/// columns (the first one is the row key), one row a line. Each table is parsed once and cached.
/// </summary>
public static class DataManager
{
    static Dictionary<string, DataTable> s_tables = new Dictionary<string, DataTable>();

    public static DataTable GetData(string tableName)
    {
        DataTable table;
        if (!s_tables.TryGetValue(tableName, out table))
        {
            TextAsset asset = Resources.Load<TextAsset>("Data/" + tableName);
            if (asset == null)
            {
                throw new System.Exception("DataManager GetData Exception: no table ->" + tableName + "<-");
            }
            table = DataTable.Analysis(tableName, asset.text);
            s_tables.Add(tableName, table);
        }
        return table;
    }
}
