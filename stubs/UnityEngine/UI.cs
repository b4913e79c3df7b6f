// Stand-in of Unity's UI (UnityEngine.UI: Graphic, Text, Image, Selectable, Button, layout and canvas helpers) and of
// UnityEngine.Canvas with the enums the UI code names. Components keep their state and draw nothing. Values a prefab
// sets live in [SerializeField] fields, so that Instantiate copies them; the prefab JSON names the properties.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceCamera = 1
    }

    public enum TextAnchor
    {
        MiddleCenter = 4
    }

    // The game only names the type (WinView reads LTLocalization.LanguageType into it) and uses no value of it.
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private RenderMode m_RenderMode;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private int m_SortingOrder;

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        /// <summary>
        /// What Unity does before a frame is drawn: a root canvas that a camera draws (Screen Space - Camera) stands
        /// in front of that camera, at the plane distance (100) on its axis, one unit a screen point, so that a point
        /// of the canvas lies under the screen point that shows it; then the layout groups place their children.
        /// </summary>
        internal static void WillRenderCanvases()
        {
            foreach (GameObject root in PlayerLoop.roots.ToArray())
            {
                Canvas canvas = root.activeSelf ? root.GetComponent<Canvas>() : null;
                if (canvas != null && canvas.enabled && canvas.m_RenderMode == RenderMode.ScreenSpaceCamera && canvas.m_Camera)
                {
                    Transform eye = canvas.m_Camera.transform;
                    float unit = 2f * canvas.m_Camera.orthographicSize / Screen.height;
                    root.transform.position = eye.position + eye.rotation * new Vector3(0f, 0f, 100f);
                    root.transform.rotation = eye.rotation;
                    root.transform.localScale = new Vector3(unit, unit, unit);
                }
            }
            foreach (GameObject go in PlayerLoop.AllSceneObjects())
            {
                UI.HorizontalLayoutGroup group = go.activeInHierarchy ? go.GetComponent<UI.HorizontalLayoutGroup>() : null;
                if (group != null && group.enabled)
                {
                    group.Layout();
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private TextAnchor m_Alignment;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>Kept between 0 and 1, as in Unity.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>Sizes the image to its sprite's pixels; placeholder art has no pixels, so the size stays.</summary>
        public void SetNativeSize()
        {
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>The target graphic as an Image; unset, it is the Graphic on the same object, as Unity's editor sets it.</summary>
        public Image image
        {
            get
            {
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                }
                return m_TargetGraphic as Image;
            }
            set { m_TargetGraphic = value; }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        /// <summary>A press on this object: an interactable selectable becomes the event system's current selection.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// The host's tap, as Unity's input module does it: a button that is not active gets nothing; otherwise the
        /// pointer-down selects it in the current EventSystem, and the click calls onClick's listeners if it is
        /// interactable. True when onClick was invoked.
        /// </summary>
        public bool Press()
        {
            if (!IsActive())
            {
                return false;
            }
            OnPointerDown(new PointerEventData(EventSystem.current));
            if (!IsInteractable())
            {
                return false;
            }
            m_OnClick.Invoke();
            return true;
        }
    }

    public class HorizontalLayoutGroup : UIBehaviour
    {
        [SerializeField] private float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        /// <summary>The active children in a row, from the group's own point to the right: each as wide as its rect, the
        /// spacing between them, their pivots on the group's line.</summary>
        internal void Layout()
        {
            float x = 0f;
            foreach (Transform child in transform)
            {
                RectTransform rect = child as RectTransform;
                if (!child.gameObject.activeSelf || rect == null)
                {
                    continue;
                }
                child.localPosition = new Vector3(x + rect.sizeDeltaField.x * rect.pivotField.x, 0f, 0f);
                x += rect.sizeDeltaField.x + m_Spacing;
            }
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class Outline : UIBehaviour
    {
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] private float m_MatchWidthOrHeight;

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }
    }
}
