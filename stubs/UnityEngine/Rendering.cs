// Stand-in for Unity: cameras (screen/world mapping), renderers, sprites, materials, fonts, text meshes, animators, gizmos, canvases; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Cameras map between pixels and world points from the Screen size, the orthographic size or
    /// field of view, and the transform; the renderer, text and canvas types only hold their
    /// settings, and a renderer's material copies its shared one on first use.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// New cameras start orthographic here, with size 5; a camera added in Unity starts in
        /// perspective.
        /// </summary>
        [SerializeField] private bool isOrthographic = true;
        [SerializeField] private float orthoSize = 5f;
        [SerializeField] private float fov = 60f;
        [SerializeField] private int mask = -1;

        public bool orthographic { get { return isOrthographic; } set { isOrthographic = value; } }
        public float orthographicSize { get { return orthoSize; } set { orthoSize = value; } }
        public float fieldOfView { get { return fov; } set { fov = value; } }
        public int cullingMask { get { return mask; } set { mask = value; } }

        // The first active, enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> cameras = new List<Camera>();
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                    {
                        cameras.Add(camera);
                    }
                }
                return cameras.ToArray();
            }
        }

        public static int allCamerasCount { get { return allCameras.Length; } }

        // World units per screen pixel at the given distance in front of the camera.
        private float UnitsPerPixel(float depth)
        {
            float halfHeight = orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
            return halfHeight / (Screen.height / 2f);
        }

        // Screen x, y in pixels and z as the distance along the camera's forward (+z) axis.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float scale = UnitsPerPixel(position.z);
            Quaternion rotation = transform.rotation;
            return transform.position
                + rotation * new Vector3(1f, 0f, 0f) * ((position.x - Screen.width / 2f) * scale)
                + rotation * new Vector3(0f, 1f, 0f) * ((position.y - Screen.height / 2f) * scale)
                + rotation * new Vector3(0f, 0f, 1f) * position.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion rotation = transform.rotation;
            Vector3 d = position - transform.position;
            float x = Dot(d, rotation * new Vector3(1f, 0f, 0f));
            float y = Dot(d, rotation * new Vector3(0f, 1f, 0f));
            float z = Dot(d, rotation * new Vector3(0f, 0f, 1f));
            float scale = UnitsPerPixel(z);
            return new Vector3(x / scale + Screen.width / 2f, y / scale + Screen.height / 2f, z);
        }

        private static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }
    }

    public class Material : Object
    {
        [SerializeField] private Color materialColor = new Color(1f, 1f, 1f, 1f);

        public Color color { get { return materialColor; } set { materialColor = value; } }

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            materialColor = source.materialColor;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool isEnabled = true;
        [SerializeField] private Material shared;
        [SerializeField] private int order;
        [NonSerialized] private bool ownsMaterial;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public int sortingOrder { get { return order; } set { order = value; } }

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; ownsMaterial = false; }
        }

        // This renderer's own copy, made from the shared material on first use.
        public Material material
        {
            get
            {
                if (!ownsMaterial || shared == null)
                {
                    shared = shared == null ? new Material() : new Material(shared) { name = shared.name + " (Instance)" };
                    ownsMaterial = true;
                }
                return shared;
            }
            set { shared = value; ownsMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite spriteAsset;
        [SerializeField] private Color tint = new Color(1f, 1f, 1f, 1f);
        [SerializeField] private bool flipHorizontal;
        [SerializeField] private bool flipVertical;

        public Sprite sprite { get { return spriteAsset; } set { spriteAsset = value; } }
        public Color color { get { return tint; } set { tint = value; } }
        public bool flipX { get { return flipHorizontal; } set { flipHorizontal = value; } }
        public bool flipY { get { return flipVertical; } set { flipVertical = value; } }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        // Host: a sprite of the given size in pixels.
        public static Sprite Create(float width, float height)
        {
            return new Sprite { rect = new Rect(0f, 0f, width, height) };
        }
    }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        [SerializeField] private string content = "";
        [SerializeField] private Color textColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField] private Font textFont;
        [SerializeField] private int size;
        [SerializeField] private TextAnchor textAnchor;

        public string text { get { return content; } set { content = value; } }
        public Color color { get { return textColor; } set { textColor = value; } }
        public Font font { get { return textFont; } set { textFont = value; } }
        public int fontSize { get { return size; } set { size = value; } }
        public TextAnchor anchor { get { return textAnchor; } set { textAnchor = value; } }
    }

    // Plays nothing; keeps the last trigger set so the host can see it.
    public class Animator : Behaviour
    {
        public string lastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Draws nothing; in Unity the line appears in the Scene view when gizmos are drawn.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        [SerializeField] private float groupAlpha = 1f;
        [SerializeField] private bool isInteractable = true;
        [SerializeField] private bool blocks = true;

        public float alpha { get { return groupAlpha; } set { groupAlpha = Math.Clamp(value, 0f, 1f); } }
        public bool interactable { get { return isInteractable; } set { isInteractable = value; } }
        public bool blocksRaycasts { get { return blocks; } set { blocks = value; } }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        [SerializeField] private int order;

        public int sortingOrder { get { return order; } set { order = value; } }
    }
}
