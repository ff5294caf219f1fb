// Stand-in for the Unity engine's UI components (UnityEngine.UI) and events (UnityEngine.Events):
// graphics hold their text, texture, sprite and colour; buttons and toggles call their listeners.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> listeners = new List<Delegate>();

        /// <summary>A copy whose listeners on copied objects call the copies instead.</summary>
        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.listeners = listeners.Select(d =>
                d.Target is Object target && map.TryGetValue(target, out var mapped)
                    ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : UIBehaviour
    {
        [SerializeField] Color tint = Color.white;
        [SerializeField] bool raycast = true;
        public Color color { get { return tint; } set { tint = value; } }
        public bool raycastTarget { get { return raycast; } set { raycast = value; } }
        public void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string value = "";
        public string text { get { return value; } set { this.value = value; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite image;
        public Sprite sprite { get { return image; } set { image = value; } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture image;
        public Texture texture { get { return image; } set { image = value; } }
    }

    public class Selectable : UIBehaviour { }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clicked; } }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool value = true;

        /// <summary>A change of value calls the onValueChanged listeners.</summary>
        public bool isOn
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
        public RectTransform handleRect;
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(720, 1280);
    }
}
