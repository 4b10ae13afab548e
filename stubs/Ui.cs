// Stand-in for the Unity UI packages (UGUI, the event system and TextMeshPro) and UnityEvents.
// Graphics keep their state and draw nothing; the EventSystem delivers the host's pointer clicks
// and keeps the selection.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// Only listeners added through AddListener run in this stub; Unity's UnityEvent also calls the
    /// persistent listeners set up in the Inspector.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners added at run time are not copied by Instantiate.</summary>
    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1;
        [NonSerialized] internal bool filled;
        public float fillAmount { get => fill; set { fill = Mathf.Clamp(value, 0, 1); filled = true; } }
    }

    public struct ColorBlock
    {
        public Color selectedColor, highlightedColor;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable { }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public Rect pixelRect => new Rect(Screen.width, Screen.height);
    }

    public static class RectTransformUtility
    {
        /// <summary>Canvases cover the screen with their pivot at its centre.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The rect and camera arguments are ignored and the result is true for any point;
            // Unity's method maps the point into the given rect's own space through the camera and
            // returns false when the point cannot be mapped onto the rect's plane.
            localPoint = screenPoint - new Vector2(Screen.width / 2f, Screen.height / 2f);
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        [NonSerialized] GameObject selected;
        public GameObject currentSelectedGameObject => selected;

        void OnEnable() => current = this;

        public void SetSelectedGameObject(GameObject selected)
        {
            if (ReferenceEquals(selected, this.selected)) return;
            var old = this.selected;
            this.selected = selected;
            if (old != null) Handle<IDeselectHandler>(old, h => h.OnDeselect(new BaseEventData()));
            if (selected != null) Handle<ISelectHandler>(selected, h => h.OnSelect(new BaseEventData()));
        }

        static void Handle<T>(GameObject go, Action<T> call)
        {
            foreach (var c in go.components.ToArray()) if (c is T h && c is Behaviour b && b.enabled) call(h);
        }

        void Update()
        {
            while (Engine.clicks.Count > 0) Engine.clicks.Dequeue()();
        }

        /// <summary>A pointer click: enter and down, selection, then the button's click.</summary>
        internal void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            var pointer = new PointerEventData();
            Handle<IPointerEnterHandler>(go, h => h.OnPointerEnter(pointer));
            Handle<IPointerDownHandler>(go, h => h.OnPointerDown(pointer));
            var selectable = go.GetComponent<UI.Selectable>();
            if (selectable != null && selectable.interactable) SetSelectedGameObject(go);
            var button = go.GetComponent<UI.Button>();
            if (button != null && button.interactable && button.enabled) button.onClick.Invoke();
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TMP_Dropdown : UnityEngine.UI.Selectable
    {
        public class OptionData
        {
            public string text;
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public UnityEngine.RectTransform template;
        public TextMeshProUGUI captionText;
        public UnityEngine.UI.Graphic placeholder;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int current;

        /// <summary>A change raises onValueChanged; with a placeholder, -1 means nothing chosen.</summary>
        public int value
        {
            get => current;
            set
            {
                if (value == current || options.Count == 0) return;
                current = (int)UnityEngine.Mathf.Clamp(value, placeholder != null ? -1 : 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(current);
            }
        }

        public void ClearOptions() => options.Clear();
        /// <summary>
        /// The caption is left as it was; TMP_Dropdown.AddOptions calls RefreshShownValue after
        /// adding the options.
        /// </summary>
        public void AddOptions(List<string> options) { foreach (var o in options) this.options.Add(new OptionData { text = o }); }

        public void RefreshShownValue()
        {
            // Only the caption text changes here; TMP_Dropdown also enables the placeholder
            // graphic when nothing is chosen and disables it otherwise.
            if (captionText != null) captionText.text = current >= 0 && current < options.Count ? options[current].text : "";
        }
    }
}
