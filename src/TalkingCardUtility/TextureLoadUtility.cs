using System;
using System.Reflection;
using UnityEngine;

/** Simple utility class for loading textures from a path. */
namespace TalkingCardUtility
{
    /// <summary>
    /// Helpers that turn resources embedded in the calling assembly into textures and sprites.
    /// </summary>
    public static class TextureLoadUtility
    {
        public static Sprite ConvertTexToSprite(Texture2D tex, Vector2? pivot = null)
        {
            // The pivot defaults to the centre; a given pivot is in normalized 0..1 coordinates.
            Vector2 piv = new Vector2(0.5f, 0.5f);
            if (pivot != null) { piv = new Vector2(pivot.Value.x, pivot.Value.y); }
            tex.filterMode = FilterMode.Point;
            // At 100 pixels per unit, a 64x64 texture becomes a sprite 0.64 units wide.
            return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), piv, 100f);
        }

        public static Texture2D LoadTex(string path)
        {
            byte[] texBytes = ExtractEmbeddedResource(path, Assembly.GetCallingAssembly());
            if (texBytes == null) { return null; }

            // LoadImage resizes the texture to the image, so 2x2 is only a starting size.
            Texture2D tex = new Texture2D(2, 2);
            ImageConversion.LoadImage(tex, texBytes);
            tex.filterMode = FilterMode.Point;

            return tex;
        }

        public static byte[] ExtractEmbeddedResource(string filePath, Assembly assembly = null)
        {
            // This looks funky by itself but the reason we do this is so that we can read
            // the file path as an argument and then convert it to look like a resource name.
            // This swap still resembles the input file path intentionally, making
            // it much easier to control the source of file requests.
            filePath = filePath.Replace("/", ".");
            // For example, "Art/eye.png" and "Art\eye.png" both become "Art.eye.png".
            filePath = filePath.Replace(@"\", ".");
            // Both slashes swap to dots just in case.
            assembly = assembly ?? Assembly.GetCallingAssembly();
            using (var s = assembly.GetManifestResourceStream(filePath))
            {
                // A name with no matching resource gives null.
                if (s == null) { return null; }
                byte[] buffer = new byte[s.Length];
                s.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }
    }
}
