// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D, TextureFormat, RenderTexture, RenderTextureFormat):
// plain headless version for this project. No pixels are kept, only sizes.
namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        Default = 7,
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public TextureFormat format = TextureFormat.RGBA32;

        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        // Accepts any bytes; the size comes from a PNG header when there is one, else 1x1.
        public bool LoadImage(byte[] data)
        {
            // A JPG also gives 1x1 here, though Unity's LoadImage reads JPG sizes as well.
            width = 1;
            height = 1;
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = ReadBigEndian(data, 16);
                height = ReadBigEndian(data, 20);
            }
            // True for any bytes here; Unity's returns false when the data cannot be decoded.
            return true;
        }

        public bool LoadImage(byte[] data, bool markNonReadable) => LoadImage(data);

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        private static int ReadBigEndian(byte[] data, int offset) =>
            (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        /// <summary>
        /// A new texture each call here; Unity's reuses released ones from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) =>
            new RenderTexture(width, height, depthBuffer, format);

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }

        public bool Create() => true;

        public void Release()
        {
        }
    }
}
