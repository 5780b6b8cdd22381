/// <summary>
/// One typed table row; each subclass reads its own table's columns.
/// </summary>
public abstract class DataGenerateBase
{
    public abstract void LoadData(string key);

    public abstract void LoadData(DataTable table, string key);
}
