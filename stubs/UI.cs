// Stand-in for Unity's UI, event system, UnityEvent and TextMesh Pro: not the engine; nothing is
// drawn, the host moves the pointer and presses Submit.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1.0f;
    }
}

namespace UnityEngine.UI
{
    public class GraphicRaycaster : Behaviour
    {
    }

    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public float fillAmount { get; set; } = 1.0f;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            this.listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in this.listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public RaycastResult pointerCurrentRaycast;
    }

    /// <summary>
    /// Keeps the selection; while enabled, each frame sends pointer enters for the object the
    /// host's pointer moved onto, and a click or Submit clicks the button under the pointer or the
    /// selected one. A click off UI clears the selection.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        private GameObject pointerTarget;
        private GameObject pointerEntered;
        private bool clickPending;

        public EventSystem()
        {
            current = this;
        }

        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.currentSelectedGameObject = selected;
        }

        public bool IsPointerOverGameObject()
        {
            return this.pointerTarget != null;
        }

        /// <summary>
        /// Moves the host's pointer onto a UI object, or off UI with null, and with click set
        /// clicks it in the next frame.
        /// </summary>
        public void MovePointer(GameObject target, bool click = false)
        {
            this.pointerTarget = target;
            this.clickPending = click;
        }

        private void Update()
        {
            if (this.pointerTarget != this.pointerEntered)
            {
                this.pointerEntered = this.pointerTarget;
                var eventData = new PointerEventData { pointerCurrentRaycast = new RaycastResult { gameObject = this.pointerTarget } };
                for (var target = this.pointerTarget ? this.pointerTarget.transform : null; target != null; target = target.parent)
                {
                    foreach (var handler in target.gameObject.components.OfType<IPointerEnterHandler>())
                        handler.OnPointerEnter(eventData);
                }
            }

            if (this.clickPending && this.pointerTarget == null)
                this.currentSelectedGameObject = null;
            var pressed = this.clickPending ? this.pointerTarget : Input.GetButtonDown("Submit") ? this.currentSelectedGameObject : null;
            this.clickPending = false;
            var button = pressed ? pressed.GetComponent<UI.Button>() : null;
            if (button)
                button.onClick.Invoke();
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
