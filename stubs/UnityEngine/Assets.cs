// Stand-in for the Unity engine's image assets (UnityEngine: Sprite, Texture, Texture2D), written for
// this project's scripts: no pixels are kept, only the size.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the size from a PNG or JPEG header; other data fails and leaves the texture as it was.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24)
            {
                return false;
            }
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            // JPEG: walk the segments to the first start-of-frame marker.
            for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 8 < data.Length && data[i] == 0xFF;)
            {
                byte m = data[i + 1];
                if (m >= 0xC0 && m <= 0xC3)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return true;
                }
                i += 2 + ((data[i + 2] << 8) | data[i + 3]);
            }
            return false;
        }
    }
}
