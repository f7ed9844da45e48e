// Stand-in for the AvDn video library (an FFmpeg wrapper): the stand-in hands decoding on to
// Debian's ffmpeg and ffprobe programs.

using System;
using System.Runtime.InteropServices;

namespace AvDn
{
    /// <summary>
    /// A picture: the bytes of a decoded packet, or a caller's unmanaged buffer given by FillPicStruct.
    /// </summary>
    public class AvDnFrame
    {
        internal byte[] picture;
        internal IntPtr data;

        public void FillPicStruct(IntPtr buffer, int pixFmt, int width, int height)
        {
            data = buffer;
        }

        public void Convert(int dstFmt, AvDnFrame src, int srcFmt, int width, int height)
        {
            Marshal.Copy(src.picture, 0, data, width * height * 3);
        }

        public IntPtr GetData0()
        {
            return data;
        }
    }
}
