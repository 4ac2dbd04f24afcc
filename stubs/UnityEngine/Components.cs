// Stand-in for Unity's animation, audio, particles, rendering assets, navigation (UnityEngine.AI),
// audio mixer (UnityEngine.Audio) and post-processing (UnityEngine.Rendering.PostProcessing):
// not the real engine. They keep the values the scripts set and record what they play; nothing
// is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity components that keep whatever values scripts set and record the clips they
    /// play; the navigation agent's Step moves it in a straight line toward its target on each
    /// call.
    /// </summary>
    public class Avatar : Object { }
    public class RuntimeAnimatorController : Object { }
    public class AudioClip : Object { }
    public class Texture2D : Object { }
    public class Mesh : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Animation : Behaviour { }

    /// <summary>Keeps the parameters the scripts set; there are no clips to play.</summary>
    public class Animator : Behaviour
    {
        public Avatar avatar;
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetInteger(string name, int value) => parameters[name] = value;
        /// <summary>
        /// Any name is accepted, and a name never set reads as 0 or false; Unity knows only the
        /// parameters defined in the controller and warns about any other.
        /// </summary>
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0f;
    }

    /// <summary>Records each clip it plays, with its volume scale.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public readonly List<(AudioClip clip, float volumeScale)> played = new List<(AudioClip, float)>();
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only records the clip, so isPlaying stays true until Stop; in Unity it turns false
        /// once a non-looping clip ends.
        /// </summary>
        public void Play()
        {
            played.Add((clip, 1f));
            isPlaying = true;
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add((clip, volumeScale));
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks straight to its destination at its speed, turning at angularSpeed, and stops at stoppingDistance.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public bool updateRotation = true;
        [NonSerialized] bool stopped;
        [NonSerialized] Vector3? target;
        [NonSerialized] Vector3 currentVelocity;

        public Vector3 destination
        {
            get => target ?? transform.position;
            set => SetDestination(value);
        }

        public bool SetDestination(Vector3 target)
        {
            if (!Usable("SetDestination"))
            {
                return false;
            }
            this.target = target;
            return true;
        }

        public bool isStopped
        {
            get => stopped;
            set
            {
                if (Usable("isStopped"))
                {
                    stopped = value;
                }
            }
        }

        public bool hasPath => target.HasValue;
        public float remainingDistance => target.HasValue ? Vector3.Distance(transform.position, target.Value) : 0f;
        public Vector3 velocity { get => currentVelocity; set => currentVelocity = value; }

        bool Usable(string member)
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                return true;
            }
            Debug.LogError("\"" + member + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }

        internal void Step()
        {
            currentVelocity = Vector3.zero;
            if (!enabled || !gameObject.activeInHierarchy || stopped || !target.HasValue)
            {
                return;
            }
            Vector3 gap = target.Value - transform.position;
            float distance = gap.magnitude;
            if (distance <= stoppingDistance || distance < 1e-5f)
            {
                return;
            }
            // acceleration is never read, so the agent reaches full speed at once, unlike Unity,
            // which speeds it up at that rate.
            float step = speed * Time.deltaTime;
            if (step <= 0f)
            {
                return;
            }
            // Ends a hair inside the stopping distance, never on its float-rounded edge.
            float travel = stoppingDistance > 0 ? Math.Min(step, distance - stoppingDistance * 0.999f) : Math.Min(step, distance);
            transform.position = travel >= distance ? target.Value : transform.position + gap / distance * travel;
            currentVelocity = gap / distance * speed;
            Vector3 flat = new Vector3(gap.x, 0, gap.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
            {
                // Turns toward the way it walks at angularSpeed degrees a second.
                Quaternion goal = Quaternion.LookRotation(flat);
                float angle = Quaternion.Angle(transform.rotation, goal), turn = angularSpeed * Time.deltaTime;
                transform.rotation = angle <= turn ? goal : Quaternion.Slerp(transform.rotation, goal, turn / angle);
            }
        }
    }

    public class NavMeshObstacle : Behaviour { }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    /// <summary>Keeps its exposed parameters.</summary>
    public class AudioMixer : Object
    {
        [NonSerialized] readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Returns true for any name; Unity returns false when the mixer exposes no parameter by
        /// that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class FloatParameter
    {
        public float value;
    }

    public class PostProcessEffectSettings : ScriptableObject { }

    public class Vignette : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }

    public class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            T effect = new T();
            settings.Add(effect);
            return effect;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.Find(s => s is T) as T;
            return outSetting != null;
        }
    }

    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }
}
