// Stand-in for Unity's UI module (UnityEngine.UI), UnityEngine.Events and UnityEngine.EventSystems. UI components keep
// state only; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call the inspector holds: a method by name on a target, with an optional fixed argument.</summary>
    public sealed class PersistentCall
    {
        public Object target;
        public string method;
        public object argument;
        public bool hasArgument;

        internal void Invoke(object dynamicArg, bool hasDynamic)
        {
            if (target == null) return;
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.Name == method).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            if (m == null)
            {
                Debug.LogError("Persistent call: no method " + method + " on " + target);
                return;
            }
            object[] args = Array.Empty<object>();
            if (m.GetParameters().Length == 1) args = new[] { hasArgument ? argument : hasDynamic ? dynamicArg : null };
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public abstract class UnityEventBase
    {
        internal List<PersistentCall> _persistent = new List<PersistentCall>();

        public void AddPersistentCall(Object target, string method, object argument, bool hasArgument)
        {
            _persistent.Add(new PersistentCall { target = target, method = method, argument = argument, hasArgument = hasArgument });
        }

        /// <summary>A copy for an instantiated object: the persistent calls, pointed into the copy; no runtime listeners.</summary>
        internal UnityEventBase CloneWith(Func<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy._persistent = _persistent.Select(p => new PersistentCall { target = (Object)map(p.target), method = p.method, argument = map(p.argument), hasArgument = p.hasArgument }).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke()
        {
            foreach (PersistentCall p in _persistent.ToList()) p.Invoke(null, false);
            foreach (UnityAction a in _listeners.ToList())
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke(T0 arg)
        {
            foreach (PersistentCall p in _persistent.ToList()) p.Invoke(arg, true);
            foreach (UnityAction<T0> a in _listeners.ToList())
            {
                try { a(arg); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour { }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is dropped in this stub; Unity's BaseEventData keeps it and reads
        /// currentInputModule and selectedObject through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public GameObject pointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        /// <summary>
        /// Does nothing in this stub; Unity resizes the RectTransform to the sprite's native pixel
        /// size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic { }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        /// <summary>
        /// Reads the Image on the same object in this stub; Unity returns the targetGraphic as an
        /// Image, which may sit on another object.
        /// </summary>
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // The event data is not read, so any click counts here; Unity's Button ignores clicks
            // that are not from the left button.
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool _isOn;

        public bool isOn
        {
            get => _isOn;
            set => Set(value);
        }

        void Set(bool value)
        {
            if (_isOn == value) return;
            _isOn = value;
            if (group != null && group.isActiveAndEnabled && isActiveAndEnabled)
            {
                if (_isOn || (!group.AnyTogglesOn() && !group.allowSwitchOff))
                {
                    _isOn = true;
                    group.NotifyToggleOn(this);
                }
            }
            onValueChanged.Invoke(_isOn);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        /// <summary>
        /// Members are found afresh on each call from every Toggle whose group field is this one;
        /// Unity's ToggleGroup keeps a list that toggles join through their group property while
        /// enabled.
        /// </summary>
        IEnumerable<Toggle> Toggles() => Object.FindObjectsOfType<Toggle>().Where(t => t.group == this);

        public bool AnyTogglesOn() => Toggles().Any(t => t.isOn);

        /// <summary>
        /// A toggle outside this group is not rejected here; Unity throws ArgumentException.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in Toggles())
                if (t != toggle && t.isOn) t.isOn = false;
        }
    }

    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }

        public Corner startCorner;
        public Vector2 cellSize = new Vector2(100, 100);
    }
}
