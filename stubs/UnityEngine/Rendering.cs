// Stand-in for the Unity engine: Camera, SpriteRenderer, TextMesh, Sprite and Texture2D (values only, nothing drawn).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private Color m_backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);

        public Color backgroundColor
        {
            get { return m_backgroundColor; }
            set { m_backgroundColor = value; }
        }

        /// <summary>
        /// The first enabled camera, in creation order, on an active object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineCore.s_objects)
                {
                    if (go.m_destroyed || go.tag != "MainCamera" || !go.activeInHierarchy)
                        continue;
                    foreach (Component c in go.m_components)
                    {
                        if (c is Camera camera && camera.enabled)
                            return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Screen and world units are the same here, so the point comes back unchanged.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    /// <summary>
    /// SpriteRenderer derives straight from Component here, while Unity's derives from Renderer, so
    /// enabled, bounds and the other Renderer members are absent.
    /// </summary>
    public sealed class SpriteRenderer : Component
    {
        [SerializeField]
        private Sprite m_sprite;
        [SerializeField]
        private Color m_color = Color.white;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }

        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }

    public sealed class TextMesh : Component
    {
        [SerializeField]
        private string m_text = string.Empty;
        [SerializeField]
        private Color m_color = Color.white;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = pivot;
            return sprite;
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    /// <summary>
    /// A texture of blank pixels: reading the screen leaves it blank, and EncodeToPNG gives a
    /// valid PNG of that size.
    /// </summary>
    public sealed class Texture2D : Object
    {
        private readonly TextureFormat m_format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored and no pixel memory is kept, whereas Unity allocates the mipmap
        /// levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            m_format = textureFormat;
        }

        public int width { get; private set; }

        public int height { get; private set; }

        /// <summary>
        /// An empty body here, whereas Unity copies the given rectangle of the active render target
        /// into the texture at destX, destY.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Also empty here, whereas Unity uploads the changed pixels to the GPU at this call.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Unity encodes the texture's actual pixels, but here the image is always all zero: black
        /// for RGB24 and transparent black for RGBA32.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            int channels = m_format == TextureFormat.RGB24 ? 3 : 4;
            // Each row: filter byte 0 then the pixels, all zero.
            byte[] raw = new byte[(width * channels + 1) * height];
            byte[] compressed;
            using (MemoryStream z = new MemoryStream())
            {
                using (ZLibStream zlib = new ZLibStream(z, CompressionLevel.Optimal, true))
                    zlib.Write(raw, 0, raw.Length);
                compressed = z.ToArray();
            }

            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] header = new byte[13];
                WriteBigEndian(header, 0, (uint)width);
                WriteBigEndian(header, 4, (uint)height);
                header[8] = 8;                                  // bit depth
                header[9] = (byte)(channels == 3 ? 2 : 6);      // RGB or RGBA
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            byte[] number = new byte[4];
            WriteBigEndian(number, 0, (uint)data.Length);
            stream.Write(number, 0, 4);
            stream.Write(typeBytes, 0, 4);
            stream.Write(data, 0, data.Length);
            uint crc = Crc32.Update(Crc32.Update(0xFFFFFFFFu, typeBytes), data) ^ 0xFFFFFFFFu;
            WriteBigEndian(number, 0, crc);
            stream.Write(number, 0, 4);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        /// <summary>
        /// The PNG chunk checksum (CRC-32, polynomial 0xEDB88320).
        /// </summary>
        private static class Crc32
        {
            private static readonly uint[] s_table = MakeTable();

            private static uint[] MakeTable()
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                return table;
            }

            public static uint Update(uint crc, byte[] data)
            {
                foreach (byte b in data)
                    crc = s_table[(crc ^ b) & 0xFF] ^ (crc >> 8);
                return crc;
            }
        }
    }
}
