// Stand-in for the Unity engine (UnityEngine): the built-in components the game names — Camera,
// Canvas, renderers, particle systems, audio sources and the Animator. Nothing is drawn or heard;
// each keeps the state that the game sets and reads. Animator.Play records the state; animation
// events given in a prefab fire after their time, as the clips' events would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] int m_SortingOrder;
        [SerializeField] bool m_OverrideSorting;
        public Camera worldCamera { get; set; }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }

        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Canvas>() != null) return false;
                return true;
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] int m_SortingOrder;
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public bool enabled { get; set; } = true;
    }

    public sealed class TrailRenderer : Renderer
    {
        public float widthMultiplier = 1;
        public float time = 1;
        /// <summary>
        /// Clear does nothing in this stub, whereas Unity's TrailRenderer.Clear removes all points
        /// of the trail.
        /// </summary>
        public void Clear() { }
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }

    public class AnimationCurve
    {
    }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        [SerializeField] float startSpeedValue = 5;
        [SerializeField] Color startColorValue = Color.white;
        bool emissionOn = true;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            /// <summary>
            /// Only the constant is kept, so a curve or two-constant value that is set comes back
            /// in Constant mode with its old constant. Unity's startSpeed gives back the curve as
            /// it was set.
            /// </summary>
            public MinMaxCurve startSpeed { get { return new MinMaxCurve(system.startSpeedValue); } set { system.startSpeedValue = value.constant; } }
            public MinMaxGradient startColor { get { return new MinMaxGradient(system.startColorValue); } set { system.startColorValue = value.color; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emissionOn; } set { system.emissionOn = value; } }
        }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public AnimationCurve curveMin { get; set; }
            public AnimationCurve curveMax { get; set; }
            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; this.constant = constant; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; this.curve = curve; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() { mode = ParticleSystemCurveMode.TwoCurves; curveMultiplier = multiplier; curveMin = min; curveMax = max; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Ignores its clip and plays nothing, and isPlaying stays as it was, unlike Unity, which
        /// plays the clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    /// <summary>An event of an animation clip: after "time" seconds of "state", "function" is sent to the object.</summary>
    [Serializable]
    public class AnimationEventInfo
    {
        public string state;
        public float time;
        public string function;
        public string parameter;
    }

    public sealed class Animator : Behaviour
    {
        public string defaultState = "";
        public List<AnimationEventInfo> events = new List<AnimationEventInfo>();
        float stateStart;
        readonly HashSet<AnimationEventInfo> fired = new HashSet<AnimationEventInfo>();

        public string currentState { get; private set; } = "";

        void OnEnable()
        {
            if (defaultState != "") Play(defaultState);
        }

        void Update()
        {
            foreach (AnimationEventInfo e in events)
            {
                if (e.state != currentState || fired.Contains(e) || Time.time - stateStart < e.time - 1e-4f) continue;
                fired.Add(e);
                gameObject.SendMessage(e.function, string.IsNullOrEmpty(e.parameter) ? null : e.parameter);
            }
        }

        public void Play(string stateName) => Play(stateName, -1, 0);

        /// <summary>
        /// The layer and normalizedTime are ignored: the state always starts from its beginning,
        /// while Unity starts it at normalizedTime on the given layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
            stateStart = Time.time;
            fired.Clear();
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
