// Stand-in for Unity's UI and media components (UnityEngine.UI, UnityEngine.EventSystems, TMPro,
// UnityEngine.InputSystem, AudioSource, SpriteRenderer and friends): the values a screen would show,
// and the pointer handlers that the host's pointer commands call. Nothing is drawn or played aloud.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once set, unlike Unity, where it turns false when the clip ends or
        /// is stopped.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Behaviour { }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Slider : Behaviour
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                // Clamped to 0..1, the range of a default Unity slider; this stub has no minValue,
                // maxValue or wholeNumbers.
                value = Mathf.Clamp01(value);
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { if (enabled) onClick.Invoke(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter }

    /// <summary>Calls its entries' callbacks on pointer enter (the hover sounds).</summary>
    public class EventTrigger : Behaviour, IPointerEnterHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public void OnPointerEnter(PointerEventData eventData)
        {
            foreach (var e in triggers) if (e.eventID == EventTriggerType.PointerEnter) e.callback.Invoke(eventData);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : UnityEngine.Behaviour
    {
        public int value;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public readonly struct CallbackContext
        {
            readonly object value;

            /// <summary>The host's: a context carrying the value of a move command.</summary>
            public CallbackContext(object value) => this.value = value;

            public T ReadValue<T>() where T : struct => value is T v ? v : default;
        }
    }
}

namespace UnityEngine.Pool
{
    public class ObjectPool<T> where T : class
    {
        readonly Stack<T> inactive = new Stack<T>();
        readonly Func<T> create;
        readonly Action<T> onGet, onRelease, onDestroy;
        readonly int maxSize;

        /// <summary>
        /// collectionCheck and defaultCapacity are ignored here, so releasing an item twice goes
        /// unnoticed, unlike Unity's pool, which throws then when collectionCheck is true.
        /// </summary>
        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null, Action<T> actionOnDestroy = null,
            bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            (create, onGet, onRelease, onDestroy, this.maxSize) = (createFunc, actionOnGet, actionOnRelease, actionOnDestroy, maxSize);
        }

        public T Get()
        {
            T item = inactive.Count > 0 ? inactive.Pop() : create();
            onGet?.Invoke(item);
            return item;
        }

        public void Release(T item)
        {
            onRelease?.Invoke(item);
            if (inactive.Count < maxSize) inactive.Push(item);
            else onDestroy?.Invoke(item);
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>Sorts a sprite hierarchy as one; the example puts one on each enemy's sprite.</summary>
    public class SortingGroup : Behaviour { }
}
