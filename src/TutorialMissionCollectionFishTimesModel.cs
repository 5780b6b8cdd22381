/// <summary>
/// Holds the required fish-collection count for a tutorial mission.
/// </summary>
public class TutorialMissionCollectionFishTimesModel
{
    public int NeedCollectionTimes { get; set; }
}
