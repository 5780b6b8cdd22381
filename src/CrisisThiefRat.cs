/*
 * Thief-rat crisis with an HP slider and a walk animation. The slider is hidden after init until
 * SetHP shows it.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public class CrisisThiefRat : CrisisBase
{
    public Slider slider;
    protected override void OnOnInit()
    {
        InitClick();
    }

    protected override void OnUpdate()
    {
    }

    private void InitClick()
    {
        slider.gameObject.SetActive(false);
    }

    public void SetHP(int current, int max, bool active = true)
    {
        slider.gameObject.SetActive(active);
        if (active)
        {
            // A zero max is treated as 0/1, so the bar reads empty instead of dividing by zero.
            // For example, 3 of 4 gives 0.75.
            if (max == 0)
            {
                current = 0;
                max = 1;
            }

            slider.value = (current + 0f) / max;
            // Every visible update also notifies the guide system.
            InputOperationEventProxy.DispatchInputOperationEvent(new GuideCatClickEvent(), "GuideCatClickEvent");
        }
    }

    public bool PlayWalkAnim()
    {
        var armatureComponent = gameObject.GetComponent<UnityArmatureComponent>();
        if (null != armatureComponent && armatureComponent.animation != null)
        {
            armatureComponent.animation.FadeIn("newAnimation", 0.2f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        else
        {
            Debug.LogError($"无法正常获取小偷的动画组件 armature={armatureComponent}", gameObject);
            // Returning false tells the caller the walk animation could not start.
            return false;
        }
        return true;
    }
}
