// Stand-in for the AvDn video library (an FFmpeg wrapper): the stand-in hands decoding on to
// Debian's ffmpeg and ffprobe programs.

namespace AvDn
{
    /// <summary>
    /// Nothing to register: ffmpeg is a program. Pictures are always RGB24, three bytes a pixel.
    /// </summary>
    public static class AvDnUtils
    {
        public static void RegisterAll()
        {
        }

        public static int PictureGetSize(int pixFmt, int width, int height)
        {
            return width * height * 3;
        }
    }
}
