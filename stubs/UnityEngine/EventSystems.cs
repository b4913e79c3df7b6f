// Stand-in of UnityEngine.EventSystems: the UI base behaviour, the event system that holds the current selection,
// and the pointer-down event the game handles. The host's tap selects the pressed object (see Selectable.OnPointerDown);
// a finger touching down presses the collider under it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>Active in the hierarchy and enabled, as in Unity.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        // Every enabled event system, the current one first (Unity keeps the same list).
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        private GameObject selected;

        static EventSystem()
        {
            PlayerLoop.OnReset += systems.Clear;
        }

        /// <summary>The first enabled event system in the scene; null when the scene has none.</summary>
        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                int index = systems.IndexOf(value);
                if (index >= 0)
                {
                    systems.RemoveAt(index);
                    systems.Insert(0, value);
                }
            }
        }

        /// <summary>The object last selected: the button the last tap pressed.</summary>
        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        /// <summary>Selects an object (a Selectable does this on pointer down).</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        /// <summary>
        /// A finger that touches down this frame presses what lies under it: OnPointerDown goes to the handler on the
        /// first collider under the point that has one (on its object or a parent), as a Physics2DRaycaster on the main
        /// camera finds it. The host's taps on buttons call Button.Press instead.
        /// </summary>
        private void Update()
        {
            Camera eye = Camera.main;
            if (current != this || eye == null)
            {
                return;
            }
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase != TouchPhase.Began)
                {
                    continue;
                }
                foreach (Collider2D hit in Physics2D.OverlapPointAll(eye.ScreenToWorldPoint(touch.position)))
                {
                    IPointerDownHandler handler = hit.GetComponentInParent<IPointerDownHandler>();
                    if (handler != null)
                    {
                        handler.OnPointerDown(new PointerEventData(this));
                        break;
                    }
                }
            }
        }

        private void OnEnable()
        {
            systems.Add(this);
        }

        private void OnDisable()
        {
            systems.Remove(this);
        }
    }

    public class PointerEventData
    {
        /// <summary>The host: the data of one tap, sent to IPointerDownHandler.OnPointerDown. The game reads none of it.</summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
