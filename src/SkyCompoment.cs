using UnityEngine;

/// <summary>
/// On the sky model (PFB_Sky): its children are named after the eras, and only the child of the
/// given era is shown.
/// </summary>
public class SkyCompoment : MonoBehaviour
{
    public void SetEra(Era era)
    {
        string eraName = era.ToString();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            child.gameObject.SetActive(child.name == eraName);
        }
    }
}
