/// <summary>
/// One research item of a develop tree (a CultureData, ScienceData or EconomyData row) with its
/// saved state: level, start time of the last level and the read-description reward.
/// </summary>
public class DevelopTreeItemLevelUpData2
{
    public string Key;

    public DevelopTreeType DevelopTreeType;

    public int Level;

    public long StartTime;

    public bool IsRewardByReadDescription;

    /// <summary>
    /// The item's era is not reached yet; set by DevelopTreeManager2 when the trees are read.
    /// </summary>
    public bool IsLock;

    public string GetRecordKey()
    {
        return DevelopTreeManager2.GetRecordKey(DevelopTreeType, Key);
    }
}
