// Stand-in for the Unity engine's UI, events and input (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): components that hold what they would draw; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        /// <summary>
        /// Listeners are only stored: this stub has no Invoke, so none is ever called, unlike
        /// Unity's UnityEvent.
        /// </summary>
        public void AddListener(UnityAction call) => listeners.Add(call);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        [System.NonSerialized] float fadeFrom = 1, fadeTo = 1, fadeStart, fadeTime;

        /// <summary>The alpha that the last CrossFadeAlpha has reached by now.</summary>
        public float alpha => fadeTime <= 0 ? fadeTo : fadeFrom + (fadeTo - fadeFrom) * Mathf.Clamp((Time.time - fadeStart) / fadeTime, 0, 1);

        /// <summary>
        /// ignoreTimeScale is ignored and the fade always runs on Time.time, while Unity fades on
        /// unscaled time when it is true.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = this.alpha;
            fadeTo = alpha;
            fadeStart = Time.time;
            fadeTime = duration;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Outline : Behaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }

    public class Button : Behaviour
    {
        [System.Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public int constraintCount;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class PointerEventData
    {
        public GameObject pointerEnter;
        public Vector2 position;
        public Camera pressEventCamera;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
