/// <summary>
/// A column's type as a table names it: the type string, its category and a free tag.
/// </summary>
public class TableTypeData
{
    public string dataType;
    public string typeCategory;
    public string tag;

    public TableTypeData(string dataType, string typeCategory, string tag)
    {
        this.dataType = dataType;
        this.typeCategory = typeCategory;
        this.tag = tag;
    }

    public override string ToString()
    {
        return "dataType:" + dataType + " typeCategory:" + typeCategory + " tag:" + tag;
    }
}
