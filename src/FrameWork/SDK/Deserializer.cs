/// <summary>
/// Reads the SDK's message text (a flat JSON map) into the given type. The flag is the one YAML
/// deserializers take for unmatched members; members the type lacks are always skipped.
/// </summary>
public class Deserializer
{
    public Deserializer(bool ignoreUnmatched)
    {
    }

    public T Deserialize<T>(string text)
    {
        return JsonUtils.FromJson<T>(text);
    }
}
