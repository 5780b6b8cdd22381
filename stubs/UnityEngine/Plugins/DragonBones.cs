// Stand-in for the DragonBones Unity plug-in API: the armature component records the clips asked for; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DragonBones
{
    public enum AnimationFadeOutMode { None = 0, SameLayer = 1, SameGroup = 2, SameLayerAndGroup = 3, All = 4, Single = 5 }

    public class AnimationState
    {
        public string name { get; internal set; }
    }

    public class Animation
    {
        internal AnimationState m_State;

        public bool isPlaying { get; private set; }
        public string lastAnimationName { get { return m_State != null ? m_State.name : null; } }

        // No name: resumes the last clip.
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            if (animationName != null) m_State = new AnimationState { name = animationName };
            isPlaying = m_State != null;
            return m_State;
        }
        public AnimationState FadeIn(string animationName, float fadeInTime = -1, int playTimes = -1, int layer = 0, string group = null, AnimationFadeOutMode fadeOutMode = AnimationFadeOutMode.SameLayerAndGroup)
        {
            m_State = new AnimationState { name = animationName };
            isPlaying = true;
            return m_State;
        }
        public void Stop(string animationName = null)
        {
            if (animationName == null || animationName == lastAnimationName) isPlaying = false;
        }
    }

    public class Slot
    {
        public string name { get; internal set; }
        public int displayIndex { get; set; }
    }

    public class Armature
    {
        readonly Dictionary<string, Slot> m_Slots = new Dictionary<string, Slot>();
        public Slot GetSlot(string name)
        {
            if (!m_Slots.TryGetValue(name, out var s)) m_Slots[name] = s = new Slot { name = name };
            return s;
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        [System.NonSerialized] Animation m_Animation;
        [System.NonSerialized] Armature m_Armature;
        public Animation animation { get { return m_Animation ?? (m_Animation = new Animation()); } }
        public Armature armature { get { return m_Armature ?? (m_Armature = new Armature()); } }
    }

    public class UnityUGUIDisplay : MaskableGraphic { }
}
