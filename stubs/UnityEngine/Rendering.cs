// Stand-in for Unity's rendering types (Sprite, Texture2D, renderers, Material, Light, Animator, Camera, Screen, GUI,
// CanvasGroup): data only, nothing is drawn; textures know their size and encode blank PNGs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D tex, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            float w = rect.width / pixelsPerUnit, h = rect.height / pixelsPerUnit;
            var center = new Vector3((0.5f - pivot.x) * w, (0.5f - pivot.y) * h, 0f);
            return new Sprite { name = "", texture = tex, rect = rect, bounds = new Bounds(center, new Vector3(w, h, 0f)) };
        }
    }

    public enum TextureFormat { RGB24, RGBA32, BGRA32 }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        readonly TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
        }

        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        /// <summary>
        /// Only a PNG header is read here, taking the width and height from IHDR while leaving the
        /// pixels blank; Unity decodes the full PNG or JPG data into the texture, so JPG bytes fail
        /// in this stub.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
            int w = ReadInt(data, 16), h = ReadInt(data, 20);
            if (w <= 0 || h <= 0) return false;
            width = w; height = h;
            return true;
        }

        /// <summary>
        /// This stub copies nothing, unlike Unity, which reads the given screen rectangle into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary>
        /// The file has the texture's size and colour type but blank pixel data, whereas Unity
        /// encodes the texture's actual contents.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int bpp = alpha ? 4 : 3, stride = 1 + width * bpp;
            var raw = new byte[(long)stride * height]; // filter byte 0 per row, blank pixels
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
            var ihdr = new byte[13];
            WriteInt(ihdr, 0, width); WriteInt(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
            var png = new MemoryStream();
            png.Write(Signature, 0, 8);
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static int ReadInt(byte[] b, int o) => (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3];
        static void WriteInt(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[12 + data.Length];
            WriteInt(buf, 0, data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, buf, 8, data.Length);
            WriteInt(buf, 8 + data.Length, (int)Crc32(buf, 4, 4 + data.Length));
            s.Write(buf, 0, buf.Length);
        }

        static uint[] crcTable;
        static uint Crc32(byte[] b, int offset, int count)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Vector2 mainTextureOffset { get; set; }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material material { get => mat ?? (mat = new Material()); set => mat = value; }
        public virtual Bounds bounds => new Bounds(transform.position, new Vector3(0f, 0f, 0f));
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public int sortingOrder { get; set; }

        public override Bounds bounds
        {
            get
            {
                Vector3 p = transform.position;
                if (sprite == null) return new Bounds(p, new Vector3(0f, 0f, 0f));
                Vector3 s = transform.lossyScale, c = sprite.bounds.center, z = sprite.bounds.size;
                return new Bounds(new Vector3(p.x + c.x * s.x, p.y + c.y * s.y, p.z + c.z * s.z),
                                  new Vector3(Math.Abs(z.x * s.x), Math.Abs(z.y * s.y), Math.Abs(z.z * s.z)));
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string currentStateName { get; private set; }
        public float speed { get; set; } = 1f;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => currentStateName = stateName;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) => bools[name] = true;
        public void ResetTrigger(string name) => bools[name] = false;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var go = GameObject.FindWithTag("MainCamera");
                var cam = go != null ? go.GetComponent<Camera>() : null;
                if (cam != null && cam.enabled) return cam;
                foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera") return c;
                return null;
            }
        }

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        float HalfWidth => orthographicSize * pixelWidth / pixelHeight;

        /// <summary>
        /// The orthographic property is ignored, so this and WorldToScreenPoint always map
        /// orthographically; Unity uses a perspective projection when orthographic is false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / pixelWidth - 0.5f) * 2f * HalfWidth,
                               c.y + (p.y / pixelHeight - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (2f * HalfWidth) + 0.5f) * pixelWidth,
                               ((p.y - c.y) / (2f * orthographicSize) + 0.5f) * pixelHeight, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) =>
            new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), new Vector3(0f, 0f, 1f));
    }

    public static class Screen
    {
        /// <summary>
        /// This is a fixed 1920 by 1080 here, while Unity reports the real window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class GUI
    {
        /// <summary>
        /// This always returns false and draws nothing; Unity draws the button and returns true on
        /// the frame it is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
    }

    public static class GUIUtility
    {
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) => screenPoint;
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
