/// <summary>
/// Named music groups (Era_Ancient, Era_...): the group's clip plays on music channel 0 until
/// another group is asked for.
/// </summary>
public static class AudioGroupSystem
{
    static string s_currentGroup;

    public static void Play(string groupName, float fadeTime = 0.5f)
    {
        if (groupName == s_currentGroup)
        {
            return;
        }
        s_currentGroup = groupName;
        AudioPlayManager.PlayMusic2D(groupName, 0);
    }
}
