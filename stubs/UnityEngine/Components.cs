// Stand-in for Unity's built-in components and assets: colliders and contacts without dynamics,
// Rigidbody as a holder, Animator parameters and clip time, AudioSource and blank AudioClips,
// Camera, MeshRenderer, Material, Sprite and Texture2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        /// <summary>The Rigidbody on this GameObject or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        /// <summary>The world box: centre and size scaled by lossyScale, axis aligned.</summary>
        public (Vector3 min, Vector3 max) WorldBox()
        {
            // Rotation is ignored, so a rotated box tests as if it were unrotated, unlike Unity's
            // physics. Example: size (2,1,1) with lossyScale (1,2,1) at the origin gives min
            // (-1,-1,-0.5) and max (1,1,0.5).
            var scale = transform.lossyScale;
            var centre = transform.position + Vector3.Scale(m_Center, scale);
            var half = Vector3.Scale(m_Size, scale) / 2;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            return (centre - half, centre + half);
        }

        internal bool Overlaps(BoxCollider other)
        {
            var (minA, maxA) = WorldBox();
            var (minB, maxB) = other.WorldBox();
            return minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y && minA.z < maxB.z && minB.z < maxA.z;
        }
    }

    public sealed class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }

        public GameObject gameObject => collider.gameObject;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    /// <summary>Holds its values only: there are no dynamics here.</summary>
    public sealed class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1;
        [SerializeField] private RigidbodyConstraints m_Constraints;

        public RigidbodyConstraints constraints
        {
            get => m_Constraints;
            set => m_Constraints = value;
        }

        public float mass
        {
            get => m_Mass;
            set => m_Mass = value;
        }

        public Vector3 velocity { get; set; }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }

        public int nameHash { get; internal set; }
    }

    /// <summary>Keeps its parameters; the current state's normalized time grows by speed each second.</summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private AnimatorStateInfo m_State;

        public float speed { get; set; } = 1;

        public void SetBool(string name, bool value) => m_Bools[name] = value;

        /// <summary>
        /// A trigger stays set until ResetTrigger is called, because no transition consumes it
        /// here. In Unity, taking a transition clears it.
        /// </summary>
        public void SetTrigger(string name) => m_Triggers.Add(name);

        public void ResetTrigger(string name) => m_Triggers.Remove(name);

        public void Play(int stateNameHash, int layer, float normalizedTime)
            => m_State = new AnimatorStateInfo { nameHash = stateNameHash, normalizedTime = normalizedTime };

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => m_State;

        internal override void Tick(float deltaTime) => m_State.normalizedTime += speed * deltaTime;
    }

    /// <summary>A blank placeholder clip: a name and a length, no samples.</summary>
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays a clip in time: isPlaying until the clip's length has passed, unless it loops.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1;
        [SerializeField] private float m_Pitch = 1;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private Audio.AudioMixerGroup m_OutputAudioMixerGroup;
        private bool m_Paused;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        public float pitch { get => m_Pitch; set => m_Pitch = value; }

        public bool loop { get => m_Loop; set => m_Loop = value; }

        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

        public Audio.AudioMixerGroup outputAudioMixerGroup { get => m_OutputAudioMixerGroup; set => m_OutputAudioMixerGroup = value; }

        public bool isPlaying { get; private set; }

        public float time { get; set; }

        public void Play()
        {
            time = 0;
            m_Paused = false;
            isPlaying = m_Clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
            m_Paused = false;
            time = 0;
        }

        public void Pause()
        {
            m_Paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = m_Paused;
            m_Paused = false;
        }

        internal override void Tick(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            time += deltaTime * Math.Abs(m_Pitch);
            if (time >= m_Clip.length)
            {
                time = m_Loop && m_Clip.length > 0 ? time % m_Clip.length : 0;
                isPlaying = m_Loop;
            }
        }
    }

    public sealed class Camera : Behaviour
    {
        private const float PixelsPerUnit = 100;

        /// <summary>A plain mapping: the camera's x and y at the middle of the screen, 100 pixels a
        /// unit, z the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Rotation, field of view and orthographic size are all ignored, unlike Unity's
            // projection. Example: with an 800×600 screen, a point 1 unit right of the camera maps
            // to (500, 300).
            var offset = position - transform.position;
            return new Vector3(Screen.width / 2f + offset.x * PixelsPerUnit, Screen.height / 2f + offset.y * PixelsPerUnit, offset.z);
        }
    }

    public sealed class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public sealed class MeshRenderer : Component
    {
        private Material m_Material;

        /// <summary>This renderer's own material, made on first use.</summary>
        public Material material => m_Material ??= new Material { name = name + " (Instance)" };
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }

        public int height { get; private set; }

        /// <summary>Takes the size from a PNG's header; false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            // Width and height are read as big-endian 32-bit values at offsets 16 and 20, the PNG
            // header fields. Unlike Unity, no pixels are decoded, and JPG data gives false.
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }
}
