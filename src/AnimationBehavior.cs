/*
 * Plays move tweens on a list of objects, started from the Inspector context menu or from other
 * code. RunAnim first calls ResetAnim, which stops running tweens through CloseAnim and moves each
 * object back to its recorded position. It then records each enabled UGUI object's
 * anchoredPosition in MoveData.originalPos and starts an AnimSystem.UguiMove tween. originalPos is
 * the only state shared between runs and resets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationBehavior : MonoBehaviour
{

    /// <summary>
    /// One animated target. RunAnim, CloseAnim and ResetAnim all skip an entry whose _object is
    /// null.
    /// </summary>
    [Serializable]
    public class AnimObject
    {
        public GameObject _object;
        public bool isUGUI = true;
        public MoveData moveData;
    }
    
    [Serializable]
    public class AnimDataBase
    {
        public bool enable;
        public float time = 0.5f;
        public float delayTime = 0;
        public InterpType interp;
        public bool IsIgnoreTimeScale;
        public RepeatType repeatType;
        public int repeatCount = -1;
    }

    [Serializable]
    public class MoveData : AnimDataBase
    {
        public bool isFromCurrentPos = false;
        public Vector3 from;

        public bool isToCurrentPos = false;
        public Vector3 to;

        /// <summary>
        /// Nullable so ResetAnim can tell whether a run has recorded a position yet. Only RunAnim
        /// writes it; while it is null, ResetAnim leaves the entry where it is.
        /// </summary>
        [HideInInspector]
        public Vector3? originalPos;
    }

    public List<AnimObject> animObjects = new List<AnimObject>();

    [ContextMenu("Run Animation")]
    public void RunAnim()
    {
        // Resetting before capturing means a rerun in the middle of a tween records the restored
        // position, not a half-moved one.
        ResetAnim();
        

        foreach (AnimObject anima in animObjects)
        {
            if (anima._object == null) continue;
            MoveData data = anima.moveData;
            if (data.enable)
            {
                if (anima.isUGUI)
                {
                    data.originalPos = anima._object.GetComponent<RectTransform>().anchoredPosition;
                    // A null start is passed when isFromCurrentPos is set; otherwise the
                    // configured from value is used.
                    Vector3? from = data.isFromCurrentPos ? null : new Vector3?(data.from);
                    // With isToCurrentPos the tween ends where the object sat when the run began,
                    // so it moves in from 'from' and stops at its layout position.
                    Vector3 to = data.isToCurrentPos ? data.originalPos.Value : data.to;
                    AnimSystem.UguiMove(
                        anima._object, 
                        from, to, 
                        data.time, 
                        data.delayTime, 
                        data.interp, 
                        data.IsIgnoreTimeScale, 
                        data.repeatType, 
                        data.repeatCount,
                        (object[] par) => { }
                        );
                }
            }
        }

    }

    [ContextMenu("Close Animation")]
    public void CloseAnim()
    {
        foreach (AnimObject anima in animObjects)
        {
            if (anima._object == null) continue;
            AnimSystem.StopAnim(anima._object);
        }
    }

    [ContextMenu("Reset Animation")]
    public void ResetAnim()
    {

        CloseAnim();


        foreach (AnimObject anima in animObjects)
        {
            if (anima._object == null) continue;
            if (anima.moveData.originalPos!= null)
            {
                if (anima.isUGUI)
                {
                    // anchoredPosition is a Vector2, so only x and y of the recorded position are
                    // restored.
                    anima._object.GetComponent<RectTransform>().anchoredPosition = 
                        new Vector2(anima.moveData.originalPos.Value.x, anima.moveData.originalPos.Value.y);
                }else
                {
                    anima._object.transform.position = anima.moveData.originalPos.Value;
                }
            }
        }
    }
}
