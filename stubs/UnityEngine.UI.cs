// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): the widgets keep
// their values; nothing is drawn and no layout is computed. A Button's onClick runs its listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }

        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }

        internal UnityEvent Copy()
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.calls = new List<UnityAction>(calls);
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    public class Image : Behaviour { public Sprite sprite; public float fillAmount = 1; }
    /// <summary>
    /// A plain field here: it is not clamped to a range and fires no change event, as Unity's
    /// Slider.value does.
    /// </summary>
    public class Slider : Behaviour { public float value; }
    public class InputField : Behaviour { }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public class ButtonClickedEvent : Events.UnityEvent { }
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize, spacing;
        public RectOffset padding = new RectOffset();
        public int constraintCount;
    }

    public class ScrollRect : Behaviour
    {
        public enum MovementType { Elastic, Clamped }
        public MovementType movementType;
    }
}
