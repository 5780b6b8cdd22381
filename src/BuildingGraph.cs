using UnityEngine;

/// <summary>
/// The picture of a building. Its children "Level1" to "Level5" hold the look of each level; Init
/// shows the one of the given level (a locked slot shows level 1).
/// </summary>
public class BuildingGraph : UIBase
{
    public string key;

    public RectTransform RectTransform
    {
        get { return transform as RectTransform; }
    }

    public void Init(string key, int level)
    {
        this.key = key;
        string levelName = "Level" + Mathf.Max(level, 1);
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name.StartsWith("Level"))
            {
                child.gameObject.SetActive(child.name == levelName);
            }
        }
    }
}
