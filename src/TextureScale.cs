using UnityEngine;

/// <summary>
/// Resizes textures in place.
/// </summary>
public class TextureScale
{
    // Each new pixel is interpolated from the four old pixels around the point it maps to; the
    // corner pixels map onto the old corners.
    public static void Bilinear(Texture2D tex, int width, int height)
    {
        Color[] old = tex.GetPixels();
        int oldWidth = tex.width;
        int oldHeight = tex.height;
        float ratioX = width > 1 ? (oldWidth - 1) / (float)(width - 1) : 0f;
        float ratioY = height > 1 ? (oldHeight - 1) / (float)(height - 1) : 0f;
        Color[] pixels = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            float fy = y * ratioY;
            int y0 = (int)fy;
            int y1 = Mathf.Min(y0 + 1, oldHeight - 1);
            for (int x = 0; x < width; x++)
            {
                float fx = x * ratioX;
                int x0 = (int)fx;
                int x1 = Mathf.Min(x0 + 1, oldWidth - 1);
                Color bottom = Color.Lerp(old[y0 * oldWidth + x0], old[y0 * oldWidth + x1], fx - x0);
                Color top = Color.Lerp(old[y1 * oldWidth + x0], old[y1 * oldWidth + x1], fx - x0);
                pixels[y * width + x] = Color.Lerp(bottom, top, fy - y0);
            }
        }
        tex.Resize(width, height);
        tex.SetPixels(pixels);
        tex.Apply();
    }
}
