/*
 * Wraps one abmVideoInputLayer, created by either constructor, and passes most calls straight to
 * it. It adds guards so that frame, length and export requests return null, zero or false until a
 * video file has opened. A failed export leaves its reason in message, which getMessage returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Peldador.TransApplet80.FlvInputA80
{
	public class VideoInput80:I_VideoInput80
	{
		internal abmVideoInputLayer abmvil;
		
		private String message = "Peldador.TransApplet80.Test.Input80\n";
		
		
		public bool setVideoFile(String s)
		{
			return abmvil.setVideoFile(s);		
		}
		
		public String getVideoFile()
		{
			// Without an opened file this returns the message text, not null as the layer itself
			// would.
			if(abmvil.getVideoFileStatus())
				return abmvil.getVideoFile();
			return getMessage();		
		}
		public bool getVideoFileStatus()
		{
			return abmvil.getVideoFileStatus();		
		}
		
		
		
		public bool setVideoToImagesDir(String s)
		{
			return abmvil.setVideoToImagesDir(s);		
		}
		public String getVideoToImagesDir()
		{
			if(getVideoToImagesDirStatus())
				return abmvil.getVideoToImagesDir();
			return null;		
		}
		public bool getVideoToImagesDirStatus()
		{
			return abmvil.getVideoToImagesDirStatus();		
		}
		
		
		
		public float getSeconds_Start()
		{
			return abmvil.getSeconds_Start();
		}
		public void setSeconds_Start(float i)
		{
			abmvil.setSeconds_Start(i);		
		}
		public float getSeconds_End()
		{
			return abmvil.getSeconds_End();		
		}
		public void setSeconds_End(float i)
		{
			abmvil.setSeconds_End(i);		
		}
		public float getSeconds_Step()
		{
			return abmvil.getSeconds_Step();		
		}
		public void setSeconds_Step(float i)
		{
			abmvil.setSeconds_Step(i);		
		}
		
		
		
		public float getNumberOfSeconds()
		{
			if(!getVideoFileStatus())
				return 0.0f;
			return abmvil.getNumberOfSeconds();		
		}
		public Bitmap getBitmap(float i)
        {
			if(!getVideoFileStatus())
				return null;
			return abmvil.getImageSecond(i);
        }
		
		public bool videoToImages()
		{
			// The file is checked before the directory, so with neither set, message names the
			// file; only when both are set does the layer export.
			if(!getVideoFileStatus())
			{
				setMessage("Set video file!\n");
				return false;
			}		
			if(!getVideoToImagesDirStatus())
			{
				setMessage("Set Video To Image directory!\n");
				return false;
			}		
			return abmvil.videoToImages();		
		}
	
		public String getInfomation()
		{
			return "Peldador.TransApplet";
		}		
		public String toString()
		{
			return "http://peldador.example";
		}		
		public String getMessage()
		{
			return message;		
		}
		public void setMessage(String message1)
		{
			message = message1;		
		}
		
		public VideoInput80()
		{
			abmvil = new abmVideoInputLayer();
		}
		
		/// <summary>
		/// tmpFolder becomes a subfolder of the application startup directory, created if missing;
		/// the parameterless constructor uses flvtmp instead.
		/// </summary>
		public VideoInput80(String tmpFolder)
		{
			abmvil = new abmVideoInputLayer(tmpFolder);
		}
	
	}
}
