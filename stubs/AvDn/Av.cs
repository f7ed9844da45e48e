// Stand-in for the AvDn video library (an FFmpeg wrapper): the stand-in hands decoding on to
// Debian's ffmpeg and ffprobe programs.

namespace AvDn
{
    /// <summary>
    /// The stream type and pixel format numbers of libavcodec that the callers use.
    /// </summary>
    public static class Av
    {
        public const int CODEC_TYPE_VIDEO = 0;
        public const int PIX_FMT_RGB24 = 2;
    }
}
