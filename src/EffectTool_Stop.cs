using UnityEngine;

/// <summary>
/// On an effect prefab: its emitters (the children) play while this component is enabled and stop
/// when it is disabled, so a skill's effect can be started and stopped without destroying it.
/// </summary>
public class EffectTool_Stop : MonoBehaviour
{
    private void OnEnable()
    {
        SetEmitting(true);
    }

    private void OnDisable()
    {
        SetEmitting(false);
    }

    private void SetEmitting(bool emitting)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(emitting);
        }
    }
}
