// Stand-in for UnityEngine.Texture, Texture2D, Sprite, Font and Mesh: assets that keep their sizes and settings, with no pixels drawn.
using System;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, BC7 = 25 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored; Unity adds mipmap levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }
        public GraphicsFormat graphicsFormat => format == TextureFormat.RGB24 ? GraphicsFormat.R8G8B8_SRGB : GraphicsFormat.R8G8B8A8_SRGB;

        /// <summary>
        /// A new zeroed buffer sized by format, e.g. 4×2 RGBA32 gives 32 bytes; Unity returns the
        /// texture's real pixels.
        /// </summary>
        public byte[] GetRawTextureData() => new byte[width * height * (format == TextureFormat.RGB24 ? 3 : 4)];
    }

    // Reads only the size of a PNG image; no pixels are kept.
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            // JPG data is rejected here, while Unity's LoadImage also decodes JPG.
            if (data == null || data.Length < 24 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G') return false;
            tex.width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            tex.height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        public static byte[] EncodeArrayToPNG(byte[] array, GraphicsFormat format, uint width, uint height) => new byte[0];
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public sealed class Font : Object { }

    public sealed class Mesh : Object { }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { None = 0, R8G8B8_SRGB = 29, R8G8B8A8_SRGB = 8 }
}
