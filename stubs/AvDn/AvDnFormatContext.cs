// Stand-in for the AvDn video library (an FFmpeg wrapper): the stand-in hands decoding on to
// Debian's ffmpeg and ffprobe programs.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace AvDn
{
    /// <summary>
    /// An input file. ffprobe lists its streams; ffmpeg, started at the first ReadFrame, writes the
    /// first video stream's frames as raw RGB24 to its output; it ends at the last frame, at
    /// CloseInputFile, or when a new context opens the same file.
    /// </summary>
    public class AvDnFormatContext
    {
        private static Dictionary<String, AvDnFormatContext> open = new Dictionary<String, AvDnFormatContext>();

        internal String fileName;
        internal List<String[]> streams;
        internal int videoStream;
        internal Process ffmpeg;

        public AvDnFormatContext(String fileName)
        {
            this.fileName = fileName.Replace('\\', '/');
            AvDnFormatContext old;
            if (open.TryGetValue(this.fileName, out old))
                old.CloseInputFile();
            open[this.fileName] = this;
        }

        private static Process start(String program, String arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            return Process.Start(info);
        }

        public int FindStreamInfo()
        {
            streams = new List<String[]>();
            using (Process probe = start("ffprobe", "-v error -show_entries stream=codec_type,width,height -of csv=p=0 \"" + fileName + "\""))
            {
                String line;
                while ((line = probe.StandardOutput.ReadLine()) != null)
                    streams.Add(line.Split(','));
                probe.WaitForExit();
                if (probe.ExitCode != 0 || streams.Count == 0)
                    return -1;
            }
            videoStream = streams.FindIndex(s => s[0] == "video");
            return 0;
        }

        public int NbStreams { get { return streams.Count; } }

        public int GetCodecTypeForStream(int i)
        {
            return streams[i][0] == "video" ? Av.CODEC_TYPE_VIDEO : -1;
        }

        public AvDnCodecContext GetCodecContextForStream(int i)
        {
            return new AvDnCodecContext(int.Parse(streams[i][1]), int.Parse(streams[i][2]));
        }

        public int ReadFrame(AvDnPacket packet)
        {
            if (streams == null && FindStreamInfo() < 0)
                return -1;
            AvDnCodecContext codec = GetCodecContextForStream(videoStream);
            if (ffmpeg == null)
                ffmpeg = start("ffmpeg", "-nostdin -v error -i \"" + fileName + "\" -map 0:" + videoStream
                    + " -f rawvideo -pix_fmt rgb24 -s " + codec.Width + "x" + codec.Height + " -");
            byte[] data = new byte[AvDnUtils.PictureGetSize(Av.PIX_FMT_RGB24, codec.Width, codec.Height)];
            Stream output = ffmpeg.StandardOutput.BaseStream;
            int n = 0, read = 1;
            while (n < data.Length && read > 0)
            {
                read = output.Read(data, n, data.Length - n);
                n += read;
            }
            if (n < data.Length)
            {
                ffmpeg.WaitForExit();
                return -1;
            }
            packet.data = data;
            packet.StreamIndex = videoStream;
            return 0;
        }

        public void CloseInputFile()
        {
            if (ffmpeg != null && !ffmpeg.HasExited)
            {
                ffmpeg.Kill();
                ffmpeg.WaitForExit();
            }
        }
    }
}
