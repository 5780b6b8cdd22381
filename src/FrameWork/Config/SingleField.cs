/// <summary>
/// One config value.
/// </summary>
public class SingleField
{
    string m_content;

    public SingleField(string content)
    {
        m_content = content;
    }

    public string GetString()
    {
        return m_content;
    }
}
