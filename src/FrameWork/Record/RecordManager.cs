/// <summary>
/// Device-wide records kept by MirrorSaveManager.standard, written at once.
/// </summary>
public static class RecordManager
{
    /// <summary>
    /// Gives the default when the record file or its key is missing.
    /// </summary>
    public static int GetIntRecord(string recordName, string key, int defaultValue)
    {
        return MirrorSaveManager.standard.GetRecord(recordName, key, defaultValue);
    }

    public static bool GetBoolRecord(string recordName, string key, bool defaultValue = false)
    {
        return MirrorSaveManager.standard.GetRecord(recordName, key, defaultValue);
    }

    /// <summary>
    /// writeNow is true, so the file and its MD5 are written at once rather than at the end of the
    /// frame's update.
    /// </summary>
    public static void SaveRecord(string recordName, string key, object value)
    {
        MirrorSaveManager.standard.SaveRecord(recordName, key, value, true);
    }
}
