/*
 * Decodes a video through the AvDn wrapper and hands out single frames as bitmaps or writes a span
 * of them as JPEG files. Decoding only moves forward: i counts video packets decoded since the
 * input was last opened, getImage advances until i reaches the wanted frame, and a request at or
 * behind the current position first reopens the file through reSet. Seconds map to frames at a
 * fixed 25 per second, and the clip length comes from decoding the whole file once in getN. Frames
 * pass from the decoder into the RGB24 buffer, then into bufferPtr as 32-bit pixels that the
 * returned Bitmap wraps.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

using AvDn;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

namespace Peldador.TransApplet80.FlvInputA80
{
	internal class abmVideoInputLayer
	{
		
		/// <summary>
		/// True once the file exists and initVideo succeeded; getNumberOfSeconds and the wrapper's
		/// frame and export calls check it first.
		/// </summary>
		private bool status;
		private bool dirStatus;
		private String sVideoName = ""; 
		private String sVideoToImagesDir = "";
		
		private float iSeconds_Start = 0.0f;
		private float iSeconds_End = 100.0f;
		private float iSeconds_Step = 1.0f;
		
		private AvDnFormatContext formatCtx;
		
		/// <summary>
		/// i counts video packets decoded since the input was last opened and is the position
		/// getImage compares against; videoStream is the index of the first video stream found.
		/// </summary>
		private int i, videoStream;
		private AvDnCodecContext codecCtx;
		private AvDnFrame frame;
		private AvDnFrame frameRGB;
		private int numBytes;
		private IntPtr buffer;
		private int frameFinished;
		private int width, height;
		private int pixFmt;
		/// <summary>
		/// Frame number of the last bitmap getImage returned, reset to 0 whenever the input
		/// reopens.
		/// </summary>
		private int iOldFrame;
		/// <summary>
		/// Fixed rate used by both getImageSecond and getNumberOfSeconds, whatever rate the file
		/// itself has.
		/// </summary>
		private int STREAM_FRAME_RATE=25;
		private Boolean eof = false;
		private int Width=320;
		private int Height=240;
		/// <summary>
		/// 0 means not yet counted, so the next length query decodes the whole file through getN;
		/// advance stores i here at end of file.
		/// </summary>
		private int NumberOfFrames=0;
		private long numberOfFrame;
		
		private int iTemp = 0;
		private Bitmap img;
		private Bitmap bmp;
		private Bitmap img1;

		
		
		private int bmpinfoheaderSize = 40; 
        private IntPtr frameBuffer;
		private int bufferSize = 320 * 240 * 3 + 40;
		private AvDnPacket packet;
		private Bitmap b;
		/// <summary>
		/// Holds the 32-bit pixels that the Bitmap from getFrame wraps; freed by the next getFrame
		/// or by close.
		/// </summary>
		private IntPtr bufferPtr;
		
		
		public abmVideoInputLayer()
		{
			createOutputfolder();		
		}
	
		private void createOutputfolder()
		{
			try
			{
				sVideoToImagesDir = System.Windows.Forms.Application.StartupPath + "\\flvtmp\\";
				if (!Directory.Exists(sVideoToImagesDir))
				{
					Directory.CreateDirectory(sVideoToImagesDir);
				}
				if(Directory.Exists(sVideoToImagesDir))
				{
					dirStatus = true;
				}
				else
				{
					dirStatus = false;
				}
				
			}
			catch (Exception ex)
			{
				// dirStatus is not set on this path, so it stays false and the wrapper's
				// videoToImages declines to run.
				MessageBox.Show(ex.ToString());
			}
		}		
		
		public abmVideoInputLayer(String tmpFolder)
		{
			createOutputfolder(tmpFolder);		
		}
		
		private void createOutputfolder(String tmpFolder)
		{
			try
			{
				sVideoToImagesDir = System.Windows.Forms.Application.StartupPath + "\\"+tmpFolder+"\\";
				if (!Directory.Exists(sVideoToImagesDir))
				{
					Directory.CreateDirectory(sVideoToImagesDir);
				}
				if(Directory.Exists(sVideoToImagesDir))
				{
					dirStatus = true;
				}
				else
				{
					dirStatus = false;
				}
				
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}				
		public bool setVideoFile(String s)
		{
			// The name is kept even when the file is missing, but status then turns false without
			// opening anything.
			sVideoName = s;
			if(File.Exists(s))
			{
				status = true;
			}
			else
			{
				status = false;
				return false;
			}
	
			status = initVideo();
						
			return status;

		}
		
		/// <summary>
		/// Opens the file, picks its first video stream and opens that stream's decoder. Each
		/// failure shows a message box and returns false, which setVideoFile stores as status.
		/// </summary>
		public bool initVideo()
		{
			
			
			try
				{
					
					
					iOldFrame = 0;
			
					eof=false;
					
					i = 0;
					

					AvDnUtils.RegisterAll();
					// Open video file
					formatCtx = new AvDnFormatContext(sVideoName);
	
					// Retrieve stream information
					if (formatCtx.FindStreamInfo() < 0)
					{
						MessageBox.Show("Couldn't find stream info");
						return false; // Couldn't find stream information
					}

					// Find the first video stream
					videoStream = -1;
					int streamsCount = formatCtx.NbStreams;
					for (i = 0; i < streamsCount; i++)
					{
						if (formatCtx.GetCodecTypeForStream(i) == Av.CODEC_TYPE_VIDEO)
						{
							videoStream = i;
							break;
						}
					}
					// i doubled as the stream loop index, so it goes back to 0 to mean no packets
					// decoded yet.
					i = 0;
		
					if (videoStream == -1)
					{
						MessageBox.Show("couldn't find video stream");
						return false; // Didn't find a video stream
	
					}
					
					// Get a pointer to the codec context for the video stream
					codecCtx = formatCtx.GetCodecContextForStream(videoStream);
			
					// Open the decoder for the video stream
					if (codecCtx.OpenDecoder() < 0)
					{
						MessageBox.Show("couldn't open decoder");
						return false; // Couldn't open codec
	
					}
				
				}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
				return false;
			}
			return true;
			
		}
		
		public String getVideoFile()
		{
			if(getVideoFileStatus())
				return sVideoName;
			return null;
		}
		public bool getVideoFileStatus()
		{
			return status;
		}
		public void setVideoFileStatus(bool b)
		{
			status = b;
		}
		
		public bool setVideoToImagesDir(String s)
		{
			// Unlike the constructors' folder setup, this has no try, so a CreateDirectory failure
			// reaches the caller as an exception.
			sVideoToImagesDir = s;
			if (!Directory.Exists(sVideoToImagesDir))
			{
				Directory.CreateDirectory(sVideoToImagesDir);
			}
			if(Directory.Exists(sVideoToImagesDir))
			{
				dirStatus = true;
			}
			else
			{
				dirStatus = false;
			}
			return dirStatus;
		}
		public String getVideoToImagesDir()
		{
			if(getVideoToImagesDirStatus())
				return sVideoToImagesDir;
			return null;
		}
		public bool getVideoToImagesDirStatus()
		{
			return dirStatus;
		}
		public void setVideoToImagesDirStatus(bool b)
		{
			dirStatus = b;
		}
		
		
		internal float getSeconds_Start()
		{
			return iSeconds_Start;
		}
		internal void setSeconds_Start(float i)
		{
			// Negative values clamp to 0. Nothing keeps start below end; a start at or past the
			// end makes videoToImages write nothing and return true.
			if(i<0.0f)
			{
				iSeconds_Start = 0.0f;
				return;
			}
			iSeconds_Start = i;
		}
		internal float getSeconds_End()
		{
			return iSeconds_End;
		}
		internal void setSeconds_End(float i)
		{
			if(i<0.0f)
			{
				iSeconds_End = 0.0f;
				return;
			}
			iSeconds_End = i;
		}
		internal float getSeconds_Step()
		{
			return iSeconds_Step;
		}
		internal void setSeconds_Step(float i)
		{
			// Steps below 0.033 become 0.033, so the videoToImages loop, which adds the step each
			// pass, keeps moving forward; a zero or negative step would never end it.
			if(i<0.033f)
			{
				iSeconds_Step = 0.033f;
				return;
			}
			iSeconds_Step = i;
		}

		
		/// <summary>
		/// Cycles through temp0 to temp9: iTemp wraps with %10, so the eleventh call returns temp0
		/// again.
		/// </summary>
		private String getTempName()
		{
			int i = iTemp;
			iTemp = (iTemp + 1)%10;
			return "temp"+i;
		
		}
	
		/// <summary>
		/// Builds an ffmpeg command line, starts it as a process and returns null on both paths, so
		/// no bitmap comes back from here.
		/// </summary>
		internal Bitmap getBitmap_notUsed(float i)
        {
			if(!getVideoFileStatus())
				return null;        
			String s = "ffmpeg -i "+getVideoFile()+" -ss "+i +" vframe "+1+" -f image2 "+getFileName(i);
            try 
			{
				
	            System.Diagnostics.Process.Start(s);
			}
            catch (Exception e) 
			{
                MessageBox.Show(e.ToString());
                return null;
            }
			return null;
        }
		
		/// <summary>
		/// Copies b1 into a new img1 pixel by pixel through GetPixel and SetPixel, dropping the
		/// previous img1 first.
		/// </summary>
		private void copyBitMap(Bitmap b1)
		{
			img1 = null;
			GC.Collect();
			img1 = new Bitmap(b1.Width, b1.Height);
			for (int i = 0; i < img1.Width; ++i)
				for (int j = 0; j < img1.Height; ++j)
					img1.SetPixel(i, j, b1.GetPixel(i, j));
	
		}
		
		private String getFileName(float i)
		{
			String sVideoFName = getVideoFile();
			// The slice keeps the dot. For "C:\v\clip.flv", start=4 and end=9, so Substring(5,5)
			// gives "clip."; a name without a dot gets one, so "C:\v\clip" gives "clip." too.
			int start = sVideoFName.LastIndexOf("\\");
			int end = sVideoFName.LastIndexOf(".");
			String videoFName = end > start ? sVideoFName.Substring(start+1, end-start) : sVideoFName.Substring(start+1) + ".";
			// i is scaled by 100 and truncated, then zero-padded to seven digits: i=1 gives 100
			// and "0000100.jpg", and i=0.057 gives 5 and "0000005.jpg"; values past 9999999 get no
			// padding.
			int itmpFrames = (int)(i*100);
			String s2 = "";
			if(itmpFrames<=9)
				s2 = "000000"+itmpFrames+".jpg";
			else if(itmpFrames<=99)
				s2 = "00000"+itmpFrames+".jpg";
			else if(itmpFrames<=999)
				s2 = "0000"+itmpFrames+".jpg";
			else if(itmpFrames<=9999)
				s2 = "000"+itmpFrames+".jpg";
			else if(itmpFrames<=99999)
				s2 = "00"+itmpFrames+".jpg";
			else if(itmpFrames<=999999)
				s2 = "0"+itmpFrames+".jpg";
			else
				s2 = ""+itmpFrames+".jpg";
			return  videoFName+s2;
		
		}
		internal bool videoToImages()
		{
			
			try
			{   
				int itmp = 0;
				String fileName="";
				Image img;
				// The end is the clip length in whole seconds or iSeconds_End, whichever is
				// smaller; the first call to getNumberOfSeconds may decode the whole file.
				float e = Math.Min(getNumberOfSeconds(), iSeconds_End);

			
				for(float s=iSeconds_Start; s<e; s+=iSeconds_Step)
				{
					itmp++;
					
					// Files are numbered by image count, not by time: start 0, step 1 and a
					// 10-second clip run s from 0 to 9 and write names ending 0000100.jpg through
					// 0001000.jpg.
					fileName = getFileName(itmp);
					// A null frame makes Save throw; the catch shows the error and returns false,
					// keeping the files already written.
					img = getImageSecond(s);
					
					img.Save(Path.Combine(sVideoToImagesDir, fileName),ImageFormat.Jpeg);
					img.Dispose();
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString());
				return false;
			}
			return true;		
		}
		
		public int getStreamFrameRate()
		{
			return STREAM_FRAME_RATE;
		}
		/// <summary>
		/// Counts frames by decoding every packet to end of file, where advance stores i in
		/// NumberOfFrames. It then reopens through reSet, so the next read starts at the first
		/// frame again.
		/// </summary>
		private void getN()
		{
			frame = null;
			frameRGB = null;
			frame = new AvDnFrame();
			frameRGB = new AvDnFrame();
			width = codecCtx.Width;
			height = codecCtx.Height;
			pixFmt = codecCtx.PixFmt;
			numBytes = AvDnUtils.PictureGetSize(Av.PIX_FMT_RGB24, width, height);
			// FreeHGlobal ignores IntPtr.Zero, so the first call, before any buffer exists, is
			// harmless.
			Marshal.FreeHGlobal(buffer);
			buffer = Marshal.AllocHGlobal(numBytes);
			frameRGB.FillPicStruct(buffer, Av.PIX_FMT_RGB24, width, height);
			setStatus("getN = "+ iOldFrame);
			while(!eof)
			{
				advance();
			}
			reSet();
		
		}
		public long getNumberOfFrames()
		{
			if(NumberOfFrames==0)
				getN();
			return NumberOfFrames;
		}
		internal float getNumberOfSeconds()
		{
			if(!getVideoFileStatus())
				return 0.0f;
			if(NumberOfFrames==0)
				getN();
			// Integer division truncates before the float conversion: 260 frames give 10 seconds,
			// not 10.4.
			return NumberOfFrames/STREAM_FRAME_RATE;
		}
		
		/// <summary>
		/// Reopening the input and its decoder is the only way back to the start. readFirstFrame
		/// then decodes the first video packet, which leaves i at 1.
		/// </summary>
		private bool reSet()
		{
			
			try
			{	
				iOldFrame = 0;
				i = 0;
				codecCtx.Close();
				formatCtx.CloseInputFile();
				formatCtx = null;
				
				
				if(!initVideo())
					return false;
				
				readFirstFrame();
				
				
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
				return false;
			}
			return true;		
		}
		
		private bool readFirstFrame()
		{
			
			
			try
			{	

				
				if(eof)
					return false;
				packet = null;
				packet = new AvDnPacket();
				Boolean f = true;
				// Reads packets until the first one from the video stream, decodes it once and
				// stops; packets from other streams are skipped.
				while (f && formatCtx.ReadFrame(packet) >= 0)
				{
					eof=false;
					// Is this a packet from the video stream?
					if (packet.StreamIndex == videoStream)
					{
						// Decode video frame
						
						codecCtx.DecodeVideo(frame, packet, out frameFinished);
						f = false;
						i++;
						
					}
				}
				// No video packet before the end sets eof and clears NumberOfFrames, so the next
				// length query counts again.
				if(f)
				{
					eof=true;
					NumberOfFrames = 0;
				}
				
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
				return false;
			}
			return true;
		}
		
		
		/// <summary>
		/// Unlike advance, this converts and counts only when the decoder reports a finished
		/// picture.
		/// </summary>
		private bool advance_old()
		{
			try
			{
				if(eof)
					return false;
				AvDnPacket packet = new AvDnPacket(); 
		        if (formatCtx.ReadFrame(packet) >= 0)
				{
					eof=false;
					// Is this a packet from the video stream?
					if (packet.StreamIndex == videoStream)
					{
						// Decode video frame
						
						codecCtx.DecodeVideo(frame, packet, out frameFinished);
						
						// Did we get a video frame?
						if (frameFinished!=0)
						{
							frameRGB.Convert(Av.PIX_FMT_RGB24, frame, pixFmt, width, height);
							i++;
						} 
					}
				}
				else
				{
					eof=true;
					NumberOfFrames = i;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
				return false;
			}
			return true;		
		}
			
		private Bitmap getCurrentImage_old()
		{
			try
			{
				return getFrame(frameRGB, width, height, i);
			}
			catch 
			{
				return null;
			}
		} 		
		
		
		/// <summary>
		/// Reads one packet per call. i grows for each video packet handed to the decoder, whether
		/// or not it finished a picture, so frame numbers here are video packet counts. A failed
		/// read sets eof and records i as the frame total.
		/// </summary>
		private bool advance()
		{
			try
			{
				if(eof)
					return false;
				packet = null;
				packet = new AvDnPacket(); 
		        if (formatCtx.ReadFrame(packet) >= 0)
				{
					eof=false;
					// Is this a packet from the video stream?
					if (packet.StreamIndex == videoStream)
					{
						// Decode video frame
						
						codecCtx.DecodeVideo(frame, packet, out frameFinished);
						i++;
					}
				}
				else
				{
					eof=true;
					NumberOfFrames = i;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
				return false;
			}
			return true;		
		}
		

		/// <summary>
		/// Converts the last decoded picture from the codec's pixel format into frameRGB's buffer,
		/// then copies it into a Bitmap; any exception yields null.
		/// </summary>
		private Bitmap getCurrentImage()
		{
			try
			{
				frameRGB.Convert(Av.PIX_FMT_RGB24, frame, pixFmt, width, height);
				return getFrame(frameRGB, width, height, i);
			}
			catch 
			{
				return null;
			}
		} 		
		
		public Boolean isEOF()
		{
			return eof;
		}
		

		/// <summary>
		/// Repeats the opening steps of initVideo, including resetting i, iOldFrame and eof.
		/// </summary>
		public bool init()
		{
			
			
			try
				{
					
					
					iOldFrame = 0;
			
					eof=false;
					
					i = 0;
					

					AvDnUtils.RegisterAll();
					// Open video file
					formatCtx = new AvDnFormatContext(sVideoName);
	
					// Retrieve stream information
					if (formatCtx.FindStreamInfo() < 0)
					{
						MessageBox.Show("Couldn't find stream info");
						return false; // Couldn't find stream information
					}

					// Find the first video stream
					videoStream = -1;
					int streamsCount = formatCtx.NbStreams;
					for (i = 0; i < streamsCount; i++)
					{
						if (formatCtx.GetCodecTypeForStream(i) == Av.CODEC_TYPE_VIDEO)
						{
							videoStream = i;
							break;
						}
					}
					i = 0;
		
					if (videoStream == -1)
					{
						MessageBox.Show("couldn't find video stream");
						return false; // Didn't find a video stream
	
					}
					
					// Get a pointer to the codec context for the video stream
					codecCtx = formatCtx.GetCodecContextForStream(videoStream);
			
					// Open the decoder for the video stream
					if (codecCtx.OpenDecoder() < 0)
					{
						MessageBox.Show("couldn't open decoder");
						return false; // Couldn't open codec
	
					}
				
				}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
				return false;
			}
			return true;
			
			
		}			
		
		public Bitmap getImageSecond(double dSecond)
		{
			// Seconds are scaled by the fixed rate and truncated: 2.5 s gives frame 62, and 0.03 s
			// gives frame 0.
			int iFrame = (int)(dSecond*STREAM_FRAME_RATE);
			return getImageFrame(iFrame);
		}
		
		public Bitmap getImageFrame(int iFrame)
		{

			// Every call builds new frames and a new RGB buffer sized for the codec's current
			// width and height, freeing the previous buffer first.
			frame = null;
			frameRGB = null;
			frame = new AvDnFrame();
			frameRGB = new AvDnFrame();
			width = codecCtx.Width;
			height = codecCtx.Height;
			pixFmt = codecCtx.PixFmt;
			numBytes = AvDnUtils.PictureGetSize(Av.PIX_FMT_RGB24, width, height);

			Marshal.FreeHGlobal(buffer);

			buffer = Marshal.AllocHGlobal(numBytes);
	
			
			frameRGB.FillPicStruct(buffer, Av.PIX_FMT_RGB24, width, height);
			setStatus("iFrame = "+iFrame+"  iOldFrame = "+ iOldFrame);
			
			// Going back, or asking for the same frame again, needs a fresh read from the start,
			// because advance only moves forward; so does a frame the packet count has already
			// reached, because the new frame holds no decoded picture yet.
			if(iFrame<=iOldFrame || iFrame<=i)
			{
				// Example: after frame 50 has been returned, asking for 50 again reopens the file,
				// which leaves i at 1, and decodes forward to 50; asking for 51 instead advances
				// without reopening.
				reSet();
			}
			return getImage(iFrame);
			
		}		
		
		
		private Bitmap getImage(int iFrame)
		{
			try
			{
				setStatus("iFrame = "+iFrame+"  iOldFrame = "+ iOldFrame+ " eof = "+eof+" NumberOfFrames = "+NumberOfFrames);
				// Once eof is set, larger frame numbers return null here; only a request at or
				// behind the current position clears it through reSet.
				if(eof)
				{
					setStatus("eof");								
					return null;
				}
				// Non-video packets advance without moving i, so the loop may read several packets
				// per frame; reaching end of file first makes the frame unavailable.
				while(i < iFrame && !eof)
				{
					advance();
				}
				if(!eof)
				{
					iOldFrame = iFrame;
					return getCurrentImage();
				}
				return null;
				
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString());
				return null;
			}
		}		
		
		/// <summary>
		/// Returns false without freeing anything if no codec or input context was ever opened.
		/// </summary>
		public bool close()
		{
			if(codecCtx==null)
				return false;
			if(formatCtx==null)
				return false;
			try
			{
				Marshal.FreeHGlobal(buffer);
				buffer = IntPtr.Zero;
				Marshal.FreeHGlobal(bufferPtr);
				bufferPtr = IntPtr.Zero;
				codecCtx.Close();
				formatCtx.CloseInputFile();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
				return false;
			}
			return true;
			
			
		}	
		
		
	
		public unsafe Bitmap getFrame(AvDnFrame frame, int width, int height, int idx)
		{
			
			try
			{
				
				// Source rows are read as packed width*3 bytes, and each output pixel takes four
				// bytes: a 320x240 frame needs 307200 bytes here.
				int w3 = width*3;
				byte* ptr1=(byte *)frame.GetData0();
				
				// The returned Bitmap wraps bufferPtr directly. Freeing it on the next call means
				// each bitmap is usable only until getFrame or close runs again.
				Marshal.FreeHGlobal(bufferPtr);
				bufferPtr = Marshal.AllocHGlobal(width*4*height);
				
				byte* bufferPtr1 = (byte *)(void *)bufferPtr;
				for(int h=0; h<height; h++)
				{
					// Swaps the first and third byte of each pixel, from RGB24 order to the B,G,R,unused
					// byte order of Format32bppRgb: libgdiplus reads a 24bpp bitmap made on a buffer
					// as four bytes a pixel.
					for(int w=0; w<w3; w+=3)
					{
		         		*bufferPtr1++ = ptr1[w3*h+w+2];
		         		*bufferPtr1++ = ptr1[w3*h+w+1];
		         		*bufferPtr1++ = ptr1[w3*h+w];
		         		*bufferPtr1++ = 255;
					}
				}
				b = null;
				b = new Bitmap(width,height, width*4,PixelFormat.Format32bppRgb,bufferPtr);
				return b;
				
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
				return null;
			}
		} 
		
		/// <summary>
		/// Same conversion as getFrame, but the bitmap is written as tmp_ followed by idx and .jpg,
		/// relative to the current working directory, and the buffer is freed afterwards.
		/// </summary>
		public unsafe bool SaveFrame(AvDnFrame frame, int width, int height, int idx)
		{
			
			try
			{
				
				int w3 = width*3;
				byte* ptr1=(byte *)frame.GetData0();
				
				bufferPtr = Marshal.AllocHGlobal(width*4*height);
				
				byte* bufferPtr1 = (byte *)(void *)bufferPtr;
				for(int h=0; h<height; h++)
				{
					for(int w=0; w<w3; w+=3)
					{
		         		*bufferPtr1++ = ptr1[w3*h+w+2];
		         		*bufferPtr1++ = ptr1[w3*h+w+1];
		         		*bufferPtr1++ = ptr1[w3*h+w];
		         		*bufferPtr1++ = 255;
					}
				}
				b =  null;
				b = new Bitmap(width,height, width*4,PixelFormat.Format32bppRgb,bufferPtr);
				b.Save("tmp_"+idx+".jpg",ImageFormat.Jpeg);
				Marshal.FreeHGlobal(bufferPtr);
				bufferPtr = IntPtr.Zero;
				
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
				return false;
			}
			
			return true;
		} 
		
		~abmVideoInputLayer()
		{
			frame = null;
			frameRGB = null;
			packet = null;
			formatCtx = null;			
			codecCtx = null;			
			Marshal.FreeHGlobal(buffer); 
			System.GC.Collect();
		}


    /// <summary>
    /// Holds the last trace text written by getN, getImageFrame or getImage; each call overwrites
    /// it.
    /// </summary>
    private String theStatus = "";
    public void setStatus(String s)
    {
        theStatus = s;
    }
    public String getStatus()
    {
        return theStatus;
    }

	}
}
