// Stand-in for Unity's modules that the scripts use: UnityEngine.Events, .EventSystems, .UI, .Audio,
// .Analytics (prints each event) and .SceneManagement (loads go through the host's scene builder).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added at run time; a copy made by Instantiate starts with none.</summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_Listeners.Add(call);

        public void Invoke() => m_Listeners.ToList().ForEach(call => call());
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => m_Listeners.Add(call);

        public void Invoke(T0 arg0) => m_Listeners.ToList().ForEach(call => call(arg0));
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public sealed class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get => m_Text;
            set => m_Text = value;
        }
    }

    public sealed class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        /// <summary>Kept within 0..1.</summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public sealed class Button : Behaviour
    {
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }

    public sealed class ScrollRect : Behaviour
    {
        private float m_HorizontalNormalizedPosition;

        public Events.UnityEvent<Vector2> onValueChanged { get; } = new Events.UnityEvent<Vector2>();

        /// <summary>Kept within 0..1; onValueChanged fires when it changes.</summary>
        public float horizontalNormalizedPosition
        {
            get => m_HorizontalNormalizedPosition;
            set
            {
                value = Mathf.Clamp01(value);
                if (value != m_HorizontalNormalizedPosition)
                {
                    m_HorizontalNormalizedPosition = value;
                    onValueChanged.Invoke(new Vector2(value, 0));
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the exposed parameters that SetFloat sets.</summary>
    public sealed class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

        /// <summary>
        /// Stores a value under any name and always returns true, whereas Unity returns false when
        /// the name is not an exposed parameter of the mixer.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            m_Values[name] = value;
            return true;
        }

        /// <summary>
        /// Finds only values that SetFloat stored here earlier, whereas Unity also reports an
        /// exposed parameter that was never set, at its current mixer value.
        /// </summary>
        public bool GetFloat(string name, out float value) => m_Values.TryGetValue(name, out value);
    }

    public sealed class AudioMixerGroup : Object
    {
        public AudioMixerGroup(AudioMixer audioMixer)
        {
            this.audioMixer = audioMixer;
        }

        public AudioMixer audioMixer { get; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            var data = string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value));
            Debug.output.WriteLine("analytics: " + customEventName + " {" + data + "}");
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the start of the next frame: destroys every object that DontDestroyOnLoad did
        /// not keep, then builds the scene again with the host's builder.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad();
    }
}
