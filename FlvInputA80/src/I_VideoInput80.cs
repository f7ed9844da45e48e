/*
 * Declares a video input contract. A caller chooses a video file and an image output directory,
 * sets a start, end and step in seconds, then fetches single frames as bitmaps or exports the
 * span.
 */
using System;
using System.Drawing;


namespace Peldador.TransApplet80.FlvInputA80
{
	public interface I_VideoInput80
	{
		String getMessage();
		
		bool setVideoFile(String s);
		String getVideoFile();
		bool getVideoFileStatus();
		
		bool setVideoToImagesDir(String s);
		String getVideoToImagesDir();
		bool getVideoToImagesDirStatus();
		
		float getSeconds_Start();
		void setSeconds_Start(float i);
		
		float getSeconds_End();
		void setSeconds_End(float i);
		float getSeconds_Step();
		void setSeconds_Step(float i);

		float getNumberOfSeconds();
		bool videoToImages();
		Bitmap getBitmap(float i);
		
		String getInfomation();
		String toString();
	}
}
