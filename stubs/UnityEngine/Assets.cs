// Stand-in for the Unity engine's assets and the components that show or play them. Art is a blank
// placeholder: a Material is a name and its float properties, a Mesh a name, an AudioClip a length.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(string name) { this.name = name; }

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0;
        public float GetFloat(string propertyName) => GetFloat(Shader.PropertyToID(propertyName));

        public override string ToString() => name + string.Concat(floats.Select(f => " " + Shader.NameOf(f.Key) + "=" + f.Value.ToString("0.###", CultureInfo.InvariantCulture)));
    }

    public class Mesh : Object
    {
        public Mesh(string name) { this.name = name; }

        public override string ToString() => name;
    }

    public class Texture2D : Object { }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh meshValue;

        public Mesh mesh { get => meshValue; set => meshValue = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] materialList = new Material[0];
        [SerializeField] bool enabledValue = true;

        public bool enabled { get => enabledValue; set => enabledValue = value; }

        public Material material
        {
            // Unity's getter first clones the shared material into an instance owned by this
            // renderer; this stub returns the stored material itself, so changes reach every
            // renderer holding it.
            get => materialList.Length > 0 ? materialList[0] : null;
            set => materialList = materialList.Length > 1 ? new[] { value }.Concat(materialList.Skip(1)).ToArray() : new[] { value };
        }

        public Material[] materials { get => (Material[])materialList.Clone(); set => materialList = (Material[])value.Clone(); }

        /// <summary>A unit mesh: the bounds are the transform's scale around its position.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Color colorValue = Color.white;

        public Color color { get => colorValue; set => colorValue = value; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = lengthSamples / (float)frequency };

        public override string ToString() => name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        float startedAt = float.NegativeInfinity;
        float offset;

        /// <summary>Playback position in seconds; setting it moves the playback there.</summary>
        public float time
        {
            get => isPlaying ? offset + Time.time - startedAt : offset;
            set { offset = value; if (isPlaying) startedAt = Time.time; }
        }

        public bool isPlaying => clip != null && offset + Time.time - startedAt < clip.length;

        public void Play() => startedAt = Time.time;

        public void Stop() { startedAt = float.NegativeInfinity; offset = 0; }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>Angular motion only: torque added in a frame is applied at the next physics step.</summary>
    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7;
        public Vector3 angularVelocity;
        Vector3 pendingTorque;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Vector3 world = transform.rotation * torque;
            // Force is treated like Acceleration here and no mode divides by the inertia tensor,
            // unlike Unity, where Force and Impulse torques depend on it.
            pendingTorque += mode == ForceMode.Acceleration || mode == ForceMode.Force ? world * Time.deltaTime : world;
        }

        internal void Step()
        {
            // No angular drag slows the spin here, unlike Unity's Rigidbody, which has a nonzero
            // default drag.
            angularVelocity += pendingTorque;
            pendingTorque = Vector3.zero;
            if (angularVelocity.magnitude > maxAngularVelocity)
            {
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            }
            float degrees = angularVelocity.magnitude * Time.deltaTime * Mathf.Rad2Deg;
            if (degrees > 0)
            {
                transform.rotation = Quaternion.AngleAxis(degrees, angularVelocity) * transform.rotation;
            }
        }
    }
}
