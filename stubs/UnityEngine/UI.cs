// Stand-in for UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems and the types of
// UnityEngine.Purchasing that the scripts name. UI components keep their state; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { _Calls.Add(call); }
        public void RemoveListener(UnityAction call) { _Calls.Remove(call); }
        public void RemoveAllListeners() { _Calls.Clear(); }
        public void Invoke() { foreach (var call in _Calls.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _Calls.Remove(call); }
        public void RemoveAllListeners() { _Calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (var call in _Calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        /// <summary>A plain measure: half the font size per character of the longest line.</summary>
        public float preferredWidth
        {
            get
            {
                var widest = 0;
                foreach (var line in (text ?? "").Split('\n')) widest = Mathf.Max(widest, line.Length);
                return widest * fontSize * 0.5f;
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float _FillAmount = 1;
        public float fillAmount { get { return _FillAmount; } set { _FillAmount = Mathf.Clamp01(value); } }
        /// <summary>Blank art has no size of its own, so the rect keeps its size.</summary>
        public void SetNativeSize() { }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        float _Value;
        public float value { get { return _Value; } set { _Value = Mathf.Clamp01(value); } }
    }

    public class CanvasScaler : Behaviour { public float matchWidthOrHeight; }

    public class RectOffset { public int left, right, top, bottom; }

    /// <summary>
    /// Spacing and padding are only stored here; unlike Unity's layout group, nothing arranges the
    /// children.
    /// </summary>
    public class VerticalLayoutGroup : Behaviour
    {
        public float spacing;
        public RectOffset padding = new RectOffset();
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>While disabled, no click reaches a button.</summary>
    public class EventSystem : Behaviour { public int pixelDragThreshold = 10; }
}

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Empty here, unlike Unity IAP's Product, which carries a definition, metadata and receipt
    /// data.
    /// </summary>
    public class Product { }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }
}
