// Stand-in for the Unity engine's UI and event system: controls hold their values and raise
// their events (onClick, and onValueChanged when Toggle.isOn, Slider.value or Scrollbar.value
// changes); the host sends pointer events to the pointed object's handlers. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {

    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Holds only the listeners added by code; Unity's event also calls the listeners saved in the
    /// Inspector.
    /// </summary>
    public class UnityEvent {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0> {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems {

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class PointerEventData {
        public enum InputButton { Left, Right }
        public InputButton button;
    }

    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI {

    public class Graphic : UIBehaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text;
        public Font font;
        public int fontSize = 14;
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Outline : UIBehaviour {
        public Vector2 effectDistance = new Vector2(1f, -1f);
    }

    public class Selectable : UIBehaviour {
        public bool interactable = true;
    }

    public class Button : Selectable {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on;

        public bool isOn {
            get { return on; }
            set { if (on != value) { on = value; onValueChanged.Invoke(value); } }
        }
    }

    /// <summary>
    /// Has no wholeNumbers option, so values are never rounded, unlike Unity's Slider, which rounds
    /// them when that option is on.
    /// </summary>
    public class Slider : Selectable {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float minValue, maxValue = 1f;
        float current;

        public float value {
            get { return current; }
            set {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v != current) { current = v; onValueChanged.Invoke(v); }
            }
        }
    }

    public class Scrollbar : Selectable {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float size = 0.2f;
        float current;

        public float value {
            get { return current; }
            set {
                float v = Mathf.Clamp01(value);
                if (v != current) { current = v; onValueChanged.Invoke(v); }
            }
        }
    }

    /// <summary>
    /// A struct here, whereas Unity's RectOffset is a class, so a copy of padding held in a
    /// variable does not share later changes with the group.
    /// </summary>
    public struct RectOffset {
        public int left;
    }

    public class HorizontalLayoutGroup : UIBehaviour {
        public RectOffset padding;
    }
}

namespace UnityEngine {

    public class CanvasGroup : Component {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }
}
