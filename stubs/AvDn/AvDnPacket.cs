// Stand-in for the AvDn video library (an FFmpeg wrapper): the stand-in hands decoding on to
// Debian's ffmpeg and ffprobe programs.

namespace AvDn
{
    /// <summary>
    /// One decoded video frame as RGB24 bytes, read from ffmpeg by AvDnFormatContext.ReadFrame.
    /// </summary>
    public class AvDnPacket
    {
        internal byte[] data;

        public int StreamIndex { get; internal set; }
    }
}
