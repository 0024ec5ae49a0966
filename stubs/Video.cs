// Stand-in for Unity's textures and video player: they hold only the sizes and references the
// game sets; no video is decoded or drawn.
namespace UnityEngine
{
    public class Texture
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; private set; }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip
    {
        public VideoClip(string name, int width, int height)
        {
            this.name = name;
            this.width = (uint)width;
            this.height = (uint)height;
        }

        public string name { get; private set; }
        public uint width { get; private set; }
        public uint height { get; private set; }
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
        public RenderTexture targetTexture { get; set; }
    }
}
