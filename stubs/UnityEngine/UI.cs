// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and event system
// (UnityEngine.EventSystems): Graphic colours, Image, Text, Button and Toggle clicks through
// IPointerClickHandler, ScrollRect, CanvasScaler and EventSystem.current.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => _calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in _calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current
        {
            get
            {
                EventSystem found = null;
                foreach (GameObject go in Engine.Objects)
                {
                    EventSystem es = go.GetComponent<EventSystem>();
                    if (es != null && es.enabled && go.activeInHierarchy) found = es;
                }
                return found;
            }
        }

        /// <summary>
        /// pointerId is ignored and every pointer gets the single EngineHost.PointerOverUI flag,
        /// whereas Unity answers for the given pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => EngineHost.PointerOverUI;
    }

    public class StandaloneInputModule : UIBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1;

        public void SetNativeSize()
        {
            if (sprite == null) return;
            RectTransform rt = GetComponent<RectTransform>();
            if (rt != null) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        internal bool Clickable => isActiveAndEnabled && interactable;
        internal bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [NonSerialized] private ButtonClickedEvent _onClick;

        public ButtonClickedEvent onClick => _onClick ?? (_onClick = new ButtonClickedEvent());

        /// <summary>
        /// eventData is ignored, so any click fires onClick; Unity's Button reacts only to the left
        /// button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [NonSerialized] private ToggleEvent _onValueChanged;

        public ToggleEvent onValueChanged => _onValueChanged ?? (_onValueChanged = new ToggleEvent());

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// As in Button, the pressed button is not checked here, while Unity's Toggle only flips on
        /// a left click.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable) isOn = !isOn;
        }
    }

    public class ScrollRect : UIBehaviour { }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
