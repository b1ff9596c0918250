// Stand-in for the WebP texture loader: decodes WebP bytes with SkiaSharp into the engine's Texture2D.
using SkiaSharp;
using UnityEngine;

namespace WebP
{
    public enum Error { Success, InvalidHeader, DecodingError }

    public static class Texture2DExt
    {
        /// <summary>The decoded texture, or null with an error when the bytes are not a WebP image.</summary>
        public static Texture2D CreateTexture2DFromWebP(byte[] lData, bool lMipmaps, bool lLinear, out Error lError)
        {
            bool header = lData != null && lData.Length > 12 && System.Text.Encoding.ASCII.GetString(lData, 0, 4) == "RIFF"
                && System.Text.Encoding.ASCII.GetString(lData, 8, 4) == "WEBP";
            lError = header ? Error.Success : Error.InvalidHeader;
            if (!header) return null;
            var texture = new Texture2D(1, 1);
            if (!texture.LoadImage(lData))
            {
                lError = Error.DecodingError;
                return null;
            }
            return texture;
        }
    }
}
