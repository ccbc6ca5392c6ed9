// A plain stand-in for the Unity engine API's WebCamTexture, and so for the phone's camera device:
// two cameras, each giving a generated 1280 x 720 picture (colour gradients, different for each
// camera) while it plays.
namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Back Camera" }, new WebCamDevice { name = "Front Camera" } };

        public string deviceName;
        public bool isPlaying { get; private set; }
        public int videoRotationAngle => 0;
        public bool videoVerticallyMirrored => false;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            width = 1280;
            height = 720;
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public Color[] GetPixels()
        {
            var pixels = new Color[width * height];
            float blue = deviceName == devices[0].name ? 0.2f : 0.8f;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    pixels[y * width + x] = new Color((float)x / (width - 1), (float)y / (height - 1), blue);
                }
            }
            return pixels;
        }
    }
}
