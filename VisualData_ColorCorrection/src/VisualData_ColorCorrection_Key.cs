/*
 * Runs a stored bitmap through a chain of color-correction attempts and returns the first result
 * whose combined channel average passes a brightness threshold. setImage stores the input, or a
 * cropped copy of it, in b1. getImage gives that image to the shared colorImages helper and tries
 * stages A, B and C in order. Each stage calls process2 or process3 with its own coefficient set,
 * adds the helper's channel averages to message, and replaces b1 with the helper's output only if
 * its threshold is met. getImageKey runs stage A alone and accepts its output whenever processing
 * succeeds.
 */
using System.Drawing;
using Peldador.TransApplet80.ImageHelper;

namespace Peldador.TransApplet80.VisualData_ColorCorrection
{
	public class VisualData_ColorCorrection_Key
	{
		private Bitmap	b = null;
		/// <summary>
		/// b1 holds the current image: the input after setImage, then the corrected output once a
		/// stage accepts. b is the reference handed to colorImages.setImage.
		/// </summary>
		private Bitmap  b1 = null;

		/// <summary>
		/// Public log. It is set to an error text when input is missing, cleared at the start of
		/// each run, and then filled with stage headers and channel averages.
		/// </summary>
		public string message = "";

		private double	colorCorrectionR    = 1.73;
		private double	colorCorrectionG    = 1.66;
		private double	colorCorrectionB    = 2.19;

		private double	colorCorrectionR_2_1 = 1.48;
		private double	colorCorrectionG_2_1 = 1.61;
		private double	colorCorrectionB_2_1 = 2.34;

		private double	colorCorrectionR_2_2 = .0030;
		private double	colorCorrectionG_2_2 = .0009;
		private double	colorCorrectionB_2_2 = -.0070;

		/// <summary>
		/// The _3_0, _3_1 and _3_2 values for each channel go to process2 from stage A and from the
		/// key path, in R, G, B order.
		/// </summary>
		private double	colorCorrectionR_3_0 = 4.5;
		private double	colorCorrectionG_3_0 = 3.0;
		private double	colorCorrectionB_3_0 = 4.0;

		private double	colorCorrectionR_3_1 = 1.42;
		private double	colorCorrectionG_3_1 = 1.47;
		private double	colorCorrectionB_3_1 = 1.55;

		private double	colorCorrectionR_3_2 = .0014;
		private double	colorCorrectionG_3_2 = .0007;
		private double	colorCorrectionB_3_2 = .0020;

		/// <summary>
		/// The _B values are stage B's coefficients for process2, passed in the same R, G, B order
		/// as stage A's.
		/// </summary>
		private double	colorCorrectionR_3_0_B = 15;
		private double	colorCorrectionR_3_1_B = 1.80;
		private double	colorCorrectionR_3_2_B = .0040;


		private double	colorCorrectionG_3_0_B = 15.0;
		private double	colorCorrectionG_3_1_B = 1.9;
		private double	colorCorrectionG_3_2_B = .0020;

		private double	colorCorrectionB_3_0_B = 13.5;
		private double	colorCorrectionB_3_1_B = 2.10;
		private double	colorCorrectionB_3_2_B = .0020;


//	---------------- c ------------------------

		private double a0_0 = 11.0;
		private double a0_1 = 10.0;
		private double a0_2 = 10.0;

		/// <summary>
		/// The a0_ row, this 3x3 a1_ grid and the a2__ values are passed in declaration order to
		/// process3 by stage C.
		/// </summary>
		private double a1_00 = 2.4;
		private double a1_01 = .8;
		private double a1_02 = .8;

		private double a1_10 = .4;
		private double a1_11 = 1.9;
		private double a1_12 = .4;

		private double a1_20 = .4;
		private double a1_21 = .4;
		private double a1_22 = 2.1;


		private double a2__0_00 = -.012;
		private double a2__1_1 = -.018;
		private double a2__2_2 = -.004;



		/// <summary>
		/// colorImages keeps state across calls: setImage must come before process2 or process3,
		/// and the averages and getColorImage read the result of the last process call.
		/// </summary>
		ImageHelper.ImageHelper imageHelper = new ImageHelper.ImageHelper();
		BlackAndWhiteImage blackAndWhiteImage = new BlackAndWhiteImage();
		ColorImages			colorImages = new ColorImages ();


		/// <summary>
		/// On null input this sets message, returns false and leaves any earlier b1 in place.
		/// Otherwise it stores the bitmap reference itself.
		/// </summary>
		public bool setImage (Bitmap bInput)
		{
			if (bInput == null)	
			{
				message = "Select images\n";
				return false;
			}

			b1 = bInput;

			return true;
		}

		/// <summary>
		/// Same null handling as the other overload. On success b1 becomes the x, y, w, h region
		/// that imageHelper returns, not the whole input.
		/// </summary>
		public bool setImage (Bitmap bInput, int x , int y , int w , int h)
		{
			if (bInput == null)	
			{
				message = "Select images\n";
				return false;
			}

			b1 = imageHelper.getCroppedImagePixels (x ,  y,  w, h , bInput);

			return true;
		}


		public Bitmap getImage ()
		{
			bool		flag;

			// A missing image returns null and overwrites message instead of adding to it.
			if (b1 == null)
			{
				message = "Set message \n";
				return null;
			}

				b = b1;
				// Clearing message here makes the log hold only this run's stages.
				message = "";
					flag = colorImages.setImage (b);
					if (!flag)
						return null;

					// The stages run in a fixed order and the first one that accepts ends the run.
					// A stage whose process call fails returns false, so the next stage is tried
					// with b1 untouched.
					flag = colorCorrection_SetA ();
					if (flag)
						return b1;

					flag = colorCorrection_SetB ();
					if (flag)
						return b1;


					flag = colorCorrection_SetC ();
					if (flag)
						return b1;



				// If no stage accepts, b1 is still the image passed to setImage, so the caller
				// gets the input back rather than null.
				return b1;

		}

		/// <summary>
		/// Stage A uses the _3_ coefficients and accepts when the summed channel averages exceed
		/// 180.
		/// </summary>
		private bool colorCorrection_SetA()
		{
			message += "\n\n ==================  A   ====================\n\n";
			bool	flag = colorImages.process2 (
																		colorCorrectionR_3_0, colorCorrectionR_3_1, colorCorrectionR_3_2,
																		colorCorrectionG_3_0, colorCorrectionG_3_1, colorCorrectionG_3_2,
																		colorCorrectionB_3_0, colorCorrectionB_3_1, colorCorrectionB_3_2);

			if (!flag)
				return false;

			message += "\n\n avg = " + colorImages.getRedAvg() + "\t" + colorImages.getGreenAvg() + "\t" + colorImages.getBlueAvg() +"\n";
			message += "\n\n avg_2_1 = " + colorImages.getRedAvg_2_1 () + "\t" + colorImages.getGreenAvg_2_1 () + "\t" + colorImages.getBlueAvg_2_1 () +"\n";
			message += "\n\n avg_2_2 = " + colorImages.getRedAvg_2_2 () + "\t" + colorImages.getGreenAvg_2_2 () + "\t" + colorImages.getBlueAvg_2_2 () +"\n";
			message += "\n\n avg_3_1 = " + colorImages.getRedAvg_3_1() + "\t" + colorImages.getGreenAvg_3_1() + "\t" + colorImages.getBlueAvg_3_1() +"\n";
			message += "\n\n avg_3_2 = " + colorImages.getRedAvg_3_2() + "\t" + colorImages.getGreenAvg_3_2() + "\t" + colorImages.getBlueAvg_3_2() +"\n";
			message += "\n\n avg_3_3 = " + colorImages.getRedAvg_3_3() + "\t" + colorImages.getGreenAvg_3_3() + "\t" + colorImages.getBlueAvg_3_3() +"\n";

			// The three averages are summed instead of averaged. For example, 70 + 60 + 55 = 185
			// passes the 180 check, while 60 + 60 + 60 = 180 does not, because the test is strict.
			int		myAvg = colorImages.getRedAvg() + colorImages.getGreenAvg() + colorImages.getBlueAvg();

			if (myAvg > 180)
			{
				b1 = null;
				// The helper's output replaces the stored image, so a later getImage call starts
				// from this corrected bitmap.
				b1 = colorImages.getColorImage ();
				return true;
			}

			return false;
		
		}


		/// <summary>
		/// Stage B works like stage A and uses the same threshold of 180, but with the _B
		/// coefficient set.
		/// </summary>
		private bool colorCorrection_SetB()
		{
			message += "\n\n ==================  B   ====================\n\n";
			bool	flag = colorImages.process2 (
				colorCorrectionR_3_0_B, colorCorrectionR_3_1_B, colorCorrectionR_3_2_B,
				colorCorrectionG_3_0_B, colorCorrectionG_3_1_B, colorCorrectionG_3_2_B,
				colorCorrectionB_3_0_B, colorCorrectionB_3_1_B, colorCorrectionB_3_2_B);

			if (!flag)
				return false;

			message += "\n\n avg = " + colorImages.getRedAvg() + "\t" + colorImages.getGreenAvg() + "\t" + colorImages.getBlueAvg() +"\n";
			message += "\n\n avg_2_1 = " + colorImages.getRedAvg_2_1 () + "\t" + colorImages.getGreenAvg_2_1 () + "\t" + colorImages.getBlueAvg_2_1 () +"\n";
			message += "\n\n avg_2_2 = " + colorImages.getRedAvg_2_2 () + "\t" + colorImages.getGreenAvg_2_2 () + "\t" + colorImages.getBlueAvg_2_2 () +"\n";
			message += "\n\n avg_3_1 = " + colorImages.getRedAvg_3_1() + "\t" + colorImages.getGreenAvg_3_1() + "\t" + colorImages.getBlueAvg_3_1() +"\n";
			message += "\n\n avg_3_2 = " + colorImages.getRedAvg_3_2() + "\t" + colorImages.getGreenAvg_3_2() + "\t" + colorImages.getBlueAvg_3_2() +"\n";
			message += "\n\n avg_3_3 = " + colorImages.getRedAvg_3_3() + "\t" + colorImages.getGreenAvg_3_3() + "\t" + colorImages.getBlueAvg_3_3() +"\n";

			int		myAvg = colorImages.getRedAvg() + colorImages.getGreenAvg() + colorImages.getBlueAvg();

			if (myAvg > 180)
			{
				b1 = null;
				b1 = colorImages.getColorImage ();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Stage C uses process3 with the a-prefixed coefficients and a lower acceptance threshold
		/// than stages A and B.
		/// </summary>
		private bool colorCorrection_SetC()
		{

			message += "\n\n ====================   c   ==================\n\n";
			// The argument written as a2__1_1=.004 assigns .004 to the field and passes .004. The
			// field's initial value of -.018 therefore never reaches process3, and the field keeps
			// .004 after this call.
			bool	flag = colorImages.process3 (
				a0_0,   a0_1,	a0_2, 
					a1_00,	a1_01,	a1_02,
					a1_10,	a1_11,	a1_12,
					a1_20,	a1_21,	a1_22,
                a2__0_00, a2__1_1=.004, a2__2_2);

			if (!flag)
				return false;

			message += "\n\n avg = " + colorImages.getRedAvg() + "\t" + colorImages.getGreenAvg() + "\t" + colorImages.getBlueAvg() +"\n";
			message += "\n\n avg_2_1 = " + colorImages.getRedAvg_2_1 () + "\t" + colorImages.getGreenAvg_2_1 () + "\t" + colorImages.getBlueAvg_2_1 () +"\n";
			message += "\n\n avg_2_2 = " + colorImages.getRedAvg_2_2 () + "\t" + colorImages.getGreenAvg_2_2 () + "\t" + colorImages.getBlueAvg_2_2 () +"\n";
			message += "\n\n avg_3_1 = " + colorImages.getRedAvg_3_1() + "\t" + colorImages.getGreenAvg_3_1() + "\t" + colorImages.getBlueAvg_3_1() +"\n";
			message += "\n\n avg_3_2 = " + colorImages.getRedAvg_3_2() + "\t" + colorImages.getGreenAvg_3_2() + "\t" + colorImages.getBlueAvg_3_2() +"\n";
			message += "\n\n avg_3_3 = " + colorImages.getRedAvg_3_3() + "\t" + colorImages.getGreenAvg_3_3() + "\t" + colorImages.getBlueAvg_3_3() +"\n";

			int		myAvg = colorImages.getRedAvg() + colorImages.getGreenAvg() + colorImages.getBlueAvg();

			// A sum of 130 passes here, even though it would fail the 180 check in stages A and B.
			if (myAvg > 120)
			{
				b1 = null;
				b1 = colorImages.getColorImage ();
				return true;
			}

			return false;

		}





		/// <summary>
		/// Like getImage, but only the stage A coefficients are tried, with no brightness check.
		/// </summary>
		public Bitmap getImageKey ()
		{
			bool		flag;

			if (b1 == null)
			{
				message = "Set message \n";
				return null;
			}

			b = b1;
			message = "";
			flag = colorImages.setImage (b);
			if (!flag)
				return null;

			// This returns b1 on both branches. When process2 fails, b1 is still the input image.
			flag = colorCorrection_SetA_Key ();
			if (flag)
				return b1;

			return b1;
		}

		/// <summary>
		/// Same process2 call and logging as stage A. It returns false only when process2 fails.
		/// </summary>
		private bool colorCorrection_SetA_Key()
		{
			message += "\n\n ==================  A   ====================\n\n";
			bool	flag = colorImages.process2 (
				colorCorrectionR_3_0, colorCorrectionR_3_1, colorCorrectionR_3_2,
				colorCorrectionG_3_0, colorCorrectionG_3_1, colorCorrectionG_3_2,
				colorCorrectionB_3_0, colorCorrectionB_3_1, colorCorrectionB_3_2);

			if (!flag)
				return false;

			message += "\n\n avg = " + colorImages.getRedAvg() + "\t" + colorImages.getGreenAvg() + "\t" + colorImages.getBlueAvg() +"\n";
			message += "\n\n avg_2_1 = " + colorImages.getRedAvg_2_1 () + "\t" + colorImages.getGreenAvg_2_1 () + "\t" + colorImages.getBlueAvg_2_1 () +"\n";
			message += "\n\n avg_2_2 = " + colorImages.getRedAvg_2_2 () + "\t" + colorImages.getGreenAvg_2_2 () + "\t" + colorImages.getBlueAvg_2_2 () +"\n";
			message += "\n\n avg_3_1 = " + colorImages.getRedAvg_3_1() + "\t" + colorImages.getGreenAvg_3_1() + "\t" + colorImages.getBlueAvg_3_1() +"\n";
			message += "\n\n avg_3_2 = " + colorImages.getRedAvg_3_2() + "\t" + colorImages.getGreenAvg_3_2() + "\t" + colorImages.getBlueAvg_3_2() +"\n";
			message += "\n\n avg_3_3 = " + colorImages.getRedAvg_3_3() + "\t" + colorImages.getGreenAvg_3_3() + "\t" + colorImages.getBlueAvg_3_3() +"\n";

			// Whenever process2 succeeds, the corrected image replaces b1 regardless of brightness.
		
				b1 = null;
				b1 = colorImages.getColorImage ();
				return true;
		
		}
		
	}
}
