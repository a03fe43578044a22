// A plain stand-in for the game engine: UI widgets, pointer events and UnityEvent.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke() => listeners.ToList().ForEach(call => call());
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData() : base(null)
        {
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private Coroutine fade;

        public Color color { get; set; } = Color.white;

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        // Fades the canvas renderer's alpha over game time; at once when the object is not running.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CanvasRenderer target = canvasRenderer;
            StopCoroutine(fade);
            fade = null;
            if (target != null && (duration <= 0f || !Engine.IsLive(gameObject) || !gameObject.activeInHierarchy))
            {
                target.SetAlpha(alpha);
            }
            else if (target != null)
            {
                fade = StartCoroutine(Fade(target, target.GetAlpha(), alpha, duration));
            }
        }

        private static IEnumerator Fade(CanvasRenderer target, float from, float to, float duration)
        {
            // The fade always advances by Time.deltaTime, so ignoreTimeScale has no effect in this
            // stub, unlike Unity, where true fades by unscaled time.
            for (float elapsed = 0f; elapsed < duration; target.SetAlpha(Mathf.Lerp(from, to, elapsed / duration)))
            {
                yield return null;
                elapsed += Time.deltaTime;
            }
        }
    }

    public class Text : Graphic
    {
        private string value = "";

        public string text
        {
            get => value;
            set => this.value = value ?? "";
        }

        public Font font { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        private float current;

        public float value
        {
            get => current;
            // Clamps to a fixed 0 to 1 in this stub, unlike Unity, which clamps to the slider's
            // minValue and maxValue (0 and 1 only by default) and raises onValueChanged.
            set => current = Mathf.Clamp01(value);
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        private string value = "";

        public string text
        {
            get => value;
            set => this.value = value ?? "";
        }

        public ContentType contentType { get; set; }
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace TMPro
{
    internal static class NamespacePlaceholder
    {
    }
}
