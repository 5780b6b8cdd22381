/// <summary>
/// Extension that fetches a localized string by key with format arguments and turns literal
/// backslash-n sequences into real newlines.
/// </summary>
public static class TutorialMissionLanguage
{
    public static string ToLanguageCustom( this string lanID, params object[] format )
    {
        return LanguageManager.GetContentByKey(lanID, format).Replace("\\n", "\n");
    }
}
