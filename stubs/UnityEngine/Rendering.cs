// Stand-in of Unity's rendering side: renderers, particle systems, animators and the orthographic Camera.
// They keep the state the game sets (sprite, colour, sorting, the animator state asked for) and draw nothing;
// the camera maps screen points to world points and back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool enabledField = true;
        [SerializeField] private string sortingLayerNameField = "Default";
        [SerializeField] private int sortingOrderField;

        public bool enabled
        {
            get { return enabledField; }
            set { enabledField = value; }
        }

        public string sortingLayerName
        {
            get { return sortingLayerNameField; }
            set { sortingLayerNameField = value; }
        }

        public int sortingOrder
        {
            get { return sortingOrderField; }
            set { sortingOrderField = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite spriteField;
        [SerializeField] private Color colorField = Color.white;

        public Sprite sprite
        {
            get { return spriteField; }
            set { spriteField = value; }
        }

        public Color color
        {
            get { return colorField; }
            set { colorField = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        /// <summary>Set from the prefab as "duration"; read through main.</summary>
        [SerializeField] private float duration = 5f;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            /// <summary>The length of one cycle in seconds, 5 unless the prefab sets it.</summary>
            public float duration
            {
                get { return system.duration; }
            }
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController runtimeAnimatorControllerField;
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return runtimeAnimatorControllerField; }
            set { runtimeAnimatorControllerField = value; }
        }

        internal string stateName;

        public void Play(string stateName)
        {
            this.stateName = stateName;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    /// <summary>
    /// An orthographic camera looking along +z without rotation: it sees orthographicSize world units above and
    /// below its position and aspect times that to each side; screen (0, 0) is the bottom-left corner.
    /// </summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float orthographicSizeField = 5f;
        [SerializeField] private float aspectField;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.AllSceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in go.components)
                    {
                        if (c is Camera cam && !c.destroyed && cam.enabled)
                        {
                            return cam;
                        }
                    }
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get { return orthographicSizeField; }
            set { orthographicSizeField = value; }
        }

        /// <summary>Width over height: the screen's unless set.</summary>
        public float aspect
        {
            get { return aspectField > 0f ? aspectField : (float)Screen.width / Screen.height; }
            set { aspectField = value; }
        }

        /// <summary>The screen point's z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSizeField;
            float halfWidth = halfHeight * aspect;
            return new Vector3(
                eye.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
                eye.y + (position.y / Screen.height * 2f - 1f) * halfHeight,
                eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSizeField;
            float halfWidth = halfHeight * aspect;
            return new Vector3(
                ((position.x - eye.x) / halfWidth + 1f) * 0.5f * Screen.width,
                ((position.y - eye.y) / halfHeight + 1f) * 0.5f * Screen.height,
                position.z - eye.z);
        }
    }
}
