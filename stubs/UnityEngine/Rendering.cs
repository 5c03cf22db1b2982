// Stand-in for the Unity engine: cameras (real projection maths), renderers, materials, textures,
// sprites, animators and gizmos. Nothing is drawn: frames read back are blank.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Engine-free versions of Unity's camera, texture, renderer, animator and gizmo types, for a
    /// host that has no graphics device.
    /// </summary>
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool hdr;
        public RenderTexture targetTexture;

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return pixelWidth / (float)pixelHeight; } }

        /// <summary>The first enabled, active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Mathf.Abs(v.z) < 1E-06f ? 1E-06f : v.z;
            return new Vector3((v.x / (z * tan * aspect) + 1f) * 0.5f, (v.y / (z * tan) + 1f) * 0.5f, v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        /// <summary>Renders a blank frame into the target texture.</summary>
        public void Render()
        {
            if (targetTexture != null) targetTexture.rendered = true;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }
        public int anisoLevel { get; set; }
    }

    public sealed class RenderTexture : Texture
    {
        internal bool rendered;
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// The mipChain argument is ignored: unlike Unity, no mip levels are kept, so
        /// GetRawTextureData returns only the full-size level.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color32[width * height];
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        /// <summary>Reads the active render texture, which is a blank (black) frame here.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++)
                    pixels[(y + destY) * width + x + destX] = new Color32(0, 0, 0, 255);
        }

        /// <summary>Raw pixel rows, bottom row first, 3 bytes a pixel for RGB24 and 4 for RGBA32.</summary>
        public void LoadRawTextureData(byte[] data)
        {
            int bpp = format == TextureFormat.RGB24 ? 3 : 4;
            if (data.Length < width * height * bpp) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = new Color32(data[i * bpp], data[i * bpp + 1], data[i * bpp + 2], bpp == 4 ? data[i * bpp + 3] : (byte)255);
        }

        public byte[] GetRawTextureData()
        {
            int bpp = format == TextureFormat.RGB24 ? 3 : 4;
            var data = new byte[pixels.Length * bpp];
            for (int i = 0; i < pixels.Length; i++)
            {
                data[i * bpp] = pixels[i].r; data[i * bpp + 1] = pixels[i].g; data[i * bpp + 2] = pixels[i].b;
                if (bpp == 4) data[i * bpp + 3] = pixels[i].a;
            }
            return data;
        }

        /// <summary>
        /// Empty here, while Unity uploads the pixels to the GPU; pixels set by the calls above are
        /// already in place.
        /// </summary>
        public void Apply() { }
    }

    /// <summary>Draws nothing, so it keeps nothing of its texture.</summary>
    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material(Material source) { color = source.color; }
        public Material() { }
    }

    /// <summary>Visible while enabled and active in the hierarchy.</summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_SharedMaterial = new Material();
        Material instance;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }

        /// <summary>Reading it gives this renderer its own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (instance == null) instance = m_SharedMaterial = new Material(m_SharedMaterial);
                return instance;
            }
            set { m_SharedMaterial = instance = value; }
        }

        /// <summary>
        /// Unity gives the world-space box of the mesh; this stub treats every renderer as a unit
        /// cube at its position, sized by lossyScale and ignoring rotation.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public float length { get; internal set; }
    }

    /// <summary>Keeps the values it is given and plays nothing.</summary>
    public class Animator : Behaviour
    {
        int state;

        /// <summary>
        /// The layer is ignored and length is always 1, unlike Unity, which reports the playing
        /// clip; Play likewise ignores layer and normalizedTime.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { fullPathHash = state, length = 1f };
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            state = stateNameHash;
        }
    }

    /// <summary>Editor drawing: keeps the colour and draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
