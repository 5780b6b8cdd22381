// Stand-in for the Unity engine API: Camera, Physics (a tap reports the tapped object as hit), colliders, Animator, IMGUI (no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public class Camera : Behaviour
    {
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public bool orthographic;
        public float orthographicSize = 5;
        public int cullingMask = -1;

        public static Camera main
        {
            get
            {
                foreach (var o in Engine.SceneObjects(typeof(Camera), false))
                    if (((Camera)o).CompareTag("MainCamera")) return (Camera)o;
                return null;
            }
        }

        // Screen space is taken as the world's x/y plane (overlay canvases place UI at screen positions).
        public Ray ScreenPointToRay(Vector3 pos) { return new Ray(new Vector3(pos.x, pos.y, transform.position.z), transform.forward); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return new Vector3(position.x, position.y, position.z - transform.position.z); }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal GameObject m_Object;
        public Vector3 point;
        public float distance;
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Object != null ? m_Object.transform : null; } }
    }

    // There is no physics: while the host taps an object, every ray reports that object as hit.
    public static class Physics
    {
        static RaycastHit[] Tap()
        {
            var go = Input.s_TapTarget;
            if (go == null || !go.activeInHierarchy) return new RaycastHit[0];
            return new[] { new RaycastHit { m_Object = go, m_Collider = go.GetComponent<Collider>(), point = go.transform.position } };
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return Tap(); }
    }

    public class Collider : Behaviour { }
    public class Collider2D : Behaviour { }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    // Records what is asked to play; there is no animation to run.
    public class Animator : Behaviour
    {
        public float speed = 1;
        internal string m_State;
        internal float m_NormalizedTime;
        internal bool m_Playback = true;

        public void Play(string stateName) { Play(stateName, -1, 0); }
        public void Play(string stateName, int layer, float normalizedTime) { m_State = stateName; m_NormalizedTime = normalizedTime; m_Playback = true; }
        // hash 0: the current state, from the given time
        public void Play(int stateNameHash, int layer, float normalizedTime) { Play(stateNameHash == 0 ? m_State : stateNameHash.ToString(), layer, normalizedTime); }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }
        public void StopPlayback() { m_Playback = false; }
    }

    // IMGUI: nothing is drawn; the calls only keep their values.
    public class GUIStyle
    {
        public int fontSize;
    }
    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
    }
    public class GUILayoutOption { }
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
    }
    public static class GUILayout
    {
        public static void Box(string text, params GUILayoutOption[] options) { }
    }
}
