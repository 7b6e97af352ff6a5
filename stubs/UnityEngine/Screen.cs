// Stand-in for the Unity engine's Screen (UnityEngine), written for this project's scripts. The host sets the size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }
}
