/*
 * Plays one armature animation when enabled, picked from a fixed name table by animIndex; index 2
 * passes -1 as play count, others 1.
 */
using DragonBones;
using UnityEngine;

public class DragonBoneBirdAnim : MonoBehaviour
{
    public UnityArmatureComponent unityArmatureComponent;

    string[] animName = { "3", "1", "Loop", "2" };

    //0-Clip播放贴图1 1-BridClip播放小鸟2 2-Loop循 3-为鸟飞到屏幕外后播放的往回飞
    public int animIndex;

    void OnEnable()
    {
        var l_animPlayTimes = 1;
        if (animIndex == 2)
        {
            l_animPlayTimes = -1;
        }
        unityArmatureComponent.animation.Play(animName[animIndex], l_animPlayTimes);
    }
}
