// Stand-in for the AvDn video library (an FFmpeg wrapper): the stand-in hands decoding on to
// Debian's ffmpeg and ffprobe programs.

namespace AvDn
{
    /// <summary>
    /// ffmpeg has already decoded each packet to RGB24, so decoding only passes the picture on.
    /// </summary>
    public class AvDnCodecContext
    {
        public int Width { get; }
        public int Height { get; }
        public int PixFmt { get { return Av.PIX_FMT_RGB24; } }

        internal AvDnCodecContext(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int OpenDecoder()
        {
            return 0;
        }

        public void DecodeVideo(AvDnFrame frame, AvDnPacket packet, out int frameFinished)
        {
            frame.picture = packet.data;
            frameFinished = 1;
        }

        public void Close()
        {
        }
    }
}
