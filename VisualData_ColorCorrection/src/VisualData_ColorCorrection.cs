/*
 * Applies one of several fixed coefficient sets to a bitmap through a shared ColorImages instance
 * and returns the result. A caller first stores the input with either setImage overload, then
 * calls getImage or getImageKey. Those methods hand the stored bitmap to colorImages and run the
 * coefficient sets in a fixed order. getImage tries sets A and B through process2 and sets C and D
 * through process3, keeping the first result whose summed red, green and blue averages exceed that
 * set's threshold. getImageKey runs only set A and keeps its result without a threshold, while the
 * public message field collects averages and failure text from each attempt.
 */
using System;
using System.Drawing;
using Peldador.TransApplet80.ImageHelper;

namespace Peldador.TransApplet80.VisualData_ColorCorrection
{
    //An applet is a small application that performs a confined function 
    public class VisualData_ColorCorrection
    {
        /// <summary>
        /// Bitmap handed to colorImages.setImage at the start of getImage and getImageKey; at that
        /// moment it is the same object as b1.
        /// </summary>
        private Bitmap b = null;
        /// <summary>
        /// Current image: the input stored by setImage, replaced by the corrected bitmap when a set
        /// is accepted, so a later getImage call starts from that corrected image rather than the
        /// original input.
        /// </summary>
        private Bitmap b1 = null;

        /// <summary>
        /// Cleared at the start of each getImage or getImageKey run that passes the null check,
        /// then appended to by each set; when no image is stored it is replaced with a short prompt
        /// instead.
        /// </summary>
        public String message = "";
        double colorCorrectionR = 1.73, colorCorrectionG = 1.66, colorCorrectionB = 2.19;
        double colorCorrectionR_2_1 = 1.48, colorCorrectionG_2_1 = 1.61, colorCorrectionB_2_1 = 2.34;
        double colorCorrectionR_2_2 = 0.003, colorCorrectionG_2_2 = 0.0009, colorCorrectionB_2_2 = -0.007;
        /// <summary>
        /// Set A coefficients, passed to process2 as red, green and blue triples in _3_0, _3_1,
        /// _3_2 order; getImageKey uses the same values.
        /// </summary>
        double colorCorrectionR_3_0 = 3, colorCorrectionG_3_0 = 2, colorCorrectionB_3_0 = 4;
        double colorCorrectionR_3_1 = 1.44, colorCorrectionG_3_1 = 1.44, colorCorrectionB_3_1 = 1.7;
        double colorCorrectionR_3_2 = 0.002, colorCorrectionG_3_2 = 0.0006, colorCorrectionB_3_2 = 0;
        /// <summary>
        /// Set B coefficients, grouped by channel on each line rather than by term, but passed to
        /// process2 in the same red, green, blue order as set A.
        /// </summary>
        double colorCorrectionR_3_0_B = 4, colorCorrectionR_3_1_B = 1.9, colorCorrectionR_3_2_B = 0.007;
        double colorCorrectionG_3_0_B = 5, colorCorrectionG_3_1_B = 2.1, colorCorrectionG_3_2_B = 0.004;
        double colorCorrectionB_3_0_B = 5, colorCorrectionB_3_1_B = 2.4, colorCorrectionB_3_2_B = 0.004;

        /// <summary>
        /// Set C coefficients for process3: a0 gives one value per channel, the a1 rows give nine
        /// values passed row by row, and the a2 fields give three more.
        /// </summary>
        double a0_0 = 11, a0_1 = 10, a0_2 = 10;
        double a1_00 = 2.4, a1_01 = 0.8, a1_02 = 0.8;
        double a1_10 = 0.4, a1_11 = 1.9, a1_12 = 0.4;
        double a1_20 = 0.4, a1_21 = 0.4, a1_22 = 2.1;
        /// <summary>
        /// a2__1_1 is assigned 0.004 inside the set C call before it is passed, so this initial
        /// value never reaches process3.
        /// </summary>
        double a2__0_00 = -.012   , a2__1_1 = -.018   , a2__2_2 = -.004   ;
        /// <summary>
        /// Set D coefficients, laid out like set C and passed to process3 in the same order.
        /// </summary>
        double b0_0 = 17, b0_1 = 25, b0_2 = 17;
        double b1_00 = 5, b1_01 = 1.5, b1_02 = 1.5;
        double b1_10 = 1.2, b1_11 = 3.6, b1_12 = 1.2;
        double b1_20 = 1.5, b1_21 = 1.5, b1_22 = 5;
        /// <summary>
        /// b2__1_1 is likewise assigned 0.004 inside the set D call, so this initial value is never
        /// passed.
        /// </summary>
        double b2__0_00 = .006, b2__1_1 = -0.009   , b2__2_2 = -0.009;
        ImageHelper.ImageHelper imageHelper = new ImageHelper.ImageHelper();
        BlackAndWhiteImage blackAndWhiteImage = new BlackAndWhiteImage();
        /// <summary>
        /// Shared state for every set: each set reads the averages and getColorImage immediately
        /// after its own process call, so those reads must stay after that call.
        /// </summary>
        ColorImages colorImages = new ColorImages();

        /// <summary>
        /// Stores the caller's bitmap reference as b1; a null input leaves b1 unchanged and sets
        /// message.
        /// </summary>
        public bool setImage(Bitmap bInput)
        {
            if (bInput == null)
            {
                message = "Select images\n";
                return false;
            }
            else
            {
                b1 = bInput;
                return true;
            }
        }

        /// <summary>
        /// Stores the region of bInput given by x, y, w and h as b1; only bInput is checked for
        /// null, not the crop result.
        /// </summary>
        public bool setImage(Bitmap bInput, int x, int y, int w, int h)
        {
            if (bInput == null)
            {
                message = "Select images\n";
                return false;
            }
            else
            {
                b1 = imageHelper.getCroppedImagePixels(x, y, w, h, bInput);
                return true;
            }
        }

        /// <summary>
        /// Returns null when no image is stored or colorImages rejects it; otherwise tries sets A
        /// to D in order and returns b1, which holds the first accepted result or, if none is
        /// accepted, the image as it was before the call.
        /// </summary>
        public Bitmap getImage()
        {

            bool returnValue;
            if (b1 == null)
            {
                message = "Set message \n";
                return null;
            }
            // b1 is replaced below only when a set is accepted, so it still holds the input if
            // every set is rejected.
            b = b1;
            message = "";
            // A false return ends the run with null before any set runs, leaving b1 unchanged and
            // message empty.
            returnValue = this.colorImages.setImage(b);
            if (!returnValue)
                return null;

            // Each later set runs only when every earlier one failed or fell below its threshold,
            // so message ends up holding the log of each attempted set.
            returnValue = this.colorCorrection_SetA();
            if (returnValue)
            {
                return b1;
            }

            returnValue = this.colorCorrection_SetB();
            if (returnValue)
            {
                return b1;
            }

            returnValue = this.colorCorrection_SetC();
            if (returnValue)
            {
                return b1;
            }

            returnValue = this.colorCorrection_SetD();
            if (returnValue)
            {
                return b1;
            }


            return b1;
        }

        /// <summary>
        /// Runs process2 with set A; on failure appends colorImages' message and returns false, so
        /// getImage moves on to set B.
        /// </summary>
        private bool colorCorrection_SetA()
        {
            message += "\n\n ==================  A   ====================\n\n";
            bool returnValue = this.colorImages.process2( colorCorrectionR_3_0, colorCorrectionR_3_1, colorCorrectionR_3_2,
                            colorCorrectionG_3_0, colorCorrectionG_3_1, colorCorrectionG_3_2,
                            colorCorrectionB_3_0, colorCorrectionB_3_1, colorCorrectionB_3_2);
            if (!returnValue)
            {
                message += this.colorImages.getmessage();
                return false;
            }

            message += "\n\n avg = " +  colorImages.getRedAvg() + "\t" + colorImages.getGreenAvg() + "\t" + colorImages.getBlueAvg() + "\n";

            message += "\n\n avg_2_1 = " + colorImages.getRedAvg_2_1() + "\t" + colorImages.getGreenAvg_2_1() + "\t" + colorImages.getBlueAvg_2_1() + "\n";
            message += "\n\n avg_2_2 = " + colorImages.getRedAvg_2_2() + "\t" + colorImages.getGreenAvg_2_2() + "\t" + colorImages.getBlueAvg_2_2() + "\n";


            // These logged averages are for inspection only; the decision below uses just
            // getRedAvg, getGreenAvg and getBlueAvg.
            message += "\n\n avg_3_1 = " + colorImages.getRedAvg_3_1() + "\t" + colorImages.getGreenAvg_3_1() + "\t" + colorImages.getBlueAvg_3_1() + "\n";
            message += "\n\n avg_3_2 = " + colorImages.getRedAvg_3_2() + "\t" + colorImages.getGreenAvg_3_2() + "\t" + colorImages.getBlueAvg_3_2() + "\n";
            message += "\n\n avg_3_3 = " + colorImages.getRedAvg_3_3() + "\t" + colorImages.getGreenAvg_3_3() + "\t" + colorImages.getBlueAvg_3_3() + "\n";


            // Integer sum of the three channel averages; for example 70, 60 and 55 give 185, which
            // clears the 180 threshold, while 60, 60 and 60 give 180 and are rejected because the
            // test is strictly greater.
            int sum = colorImages.getRedAvg() + colorImages.getGreenAvg() + colorImages.getBlueAvg();
            if ( sum > (40 + 140) )
            {

                // b1 is replaced only here, so a rejected set leaves the image unchanged for the
                // next set.
                this.b1 = null;
                this.b1 = this.colorImages.getColorImage();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same steps as set A, using the set B coefficients and the same 180 threshold.
        /// </summary>
        private bool colorCorrection_SetB()
        {
            message += "\n\n ==================  B   ====================\n\n";
            bool returnValue = this.colorImages.process2( colorCorrectionR_3_0_B, colorCorrectionR_3_1_B, colorCorrectionR_3_2_B,
                            colorCorrectionG_3_0_B, colorCorrectionG_3_1_B, colorCorrectionG_3_2_B,
                            colorCorrectionB_3_0_B, colorCorrectionB_3_1_B, colorCorrectionB_3_2_B);
            if (!returnValue)
            {
                message += this.colorImages.getmessage();
                return false;
            }

            message += "\n\n avg = " +  colorImages.getRedAvg() + "\t" + colorImages.getGreenAvg() + "\t" + colorImages.getBlueAvg() + "\n";

            message += "\n\n avg_2_1 = " + colorImages.getRedAvg_2_1() + "\t" + colorImages.getGreenAvg_2_1() + "\t" + colorImages.getBlueAvg_2_1() + "\n";
            message += "\n\n avg_2_2 = " + colorImages.getRedAvg_2_2() + "\t" + colorImages.getGreenAvg_2_2() + "\t" + colorImages.getBlueAvg_2_2() + "\n";


            message += "\n\n avg_3_1 = " + colorImages.getRedAvg_3_1() + "\t" + colorImages.getGreenAvg_3_1() + "\t" + colorImages.getBlueAvg_3_1() + "\n";
            message += "\n\n avg_3_2 = " + colorImages.getRedAvg_3_2() + "\t" + colorImages.getGreenAvg_3_2() + "\t" + colorImages.getBlueAvg_3_2() + "\n";
            message += "\n\n avg_3_3 = " + colorImages.getRedAvg_3_3() + "\t" + colorImages.getGreenAvg_3_3() + "\t" + colorImages.getBlueAvg_3_3() + "\n";


            int sum = colorImages.getRedAvg() + colorImages.getGreenAvg() + colorImages.getBlueAvg();
            if ( sum > ( 40 + 140 ) )
            {

                this.b1 = null;
                this.b1 = this.colorImages.getColorImage();
                return true;
            }

            return false;
        }

        private bool colorCorrection_SetC()
        {
            message += "\n\n ====================   c   ==================\n\n";
            // The green quadratic argument is written as an assignment, so 0.004 is both passed to
            // process3 and stored in a2__1_1.
            bool returnValue = this.colorImages.process3(a0_0, a0_1, a0_2,
                            a1_00, a1_01, a1_02,
                            a1_10, a1_11, a1_12,
                            a1_20, a1_21, a1_22,
                            a2__0_00, a2__1_1 = 0.004, a2__2_2);
            if (!returnValue)
            {
                message += this.colorImages.getmessage();
                return false;
            }

            message += "\n\n avg = " + colorImages.getRedAvg() + "\t" + colorImages.getGreenAvg() + "\t" + colorImages.getBlueAvg() + "\n";

            message += "\n\n avg_2_1 = " + colorImages.getRedAvg_2_1() + "\t" + colorImages.getGreenAvg_2_1() + "\t" + colorImages.getBlueAvg_2_1() + "\n";
            message += "\n\n avg_2_2 = " + colorImages.getRedAvg_2_2() + "\t" + colorImages.getGreenAvg_2_2() + "\t" + colorImages.getBlueAvg_2_2() + "\n";


            message += "\n\n avg_3_1 = " + colorImages.getRedAvg_3_1() + "\t" + colorImages.getGreenAvg_3_1() + "\t" + colorImages.getBlueAvg_3_1() + "\n";
            message += "\n\n avg_3_2 = " + colorImages.getRedAvg_3_2() + "\t" + colorImages.getGreenAvg_3_2() + "\t" + colorImages.getBlueAvg_3_2() + "\n";
            message += "\n\n avg_3_3 = " + colorImages.getRedAvg_3_3() + "\t" + colorImages.getGreenAvg_3_3() + "\t" + colorImages.getBlueAvg_3_3() + "\n";


            int sum = colorImages.getRedAvg() + colorImages.getGreenAvg() + colorImages.getBlueAvg();
            // Sets C and D accept at a lower threshold of 120; averages of 45, 40 and 36 sum to
            // 121 and pass here, though they would fail sets A and B.
            if ( sum > ( 40 + 80 ) )
            {

                this.b1 = null;
                this.b1 = this.colorImages.getColorImage();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same steps as set C with the b-prefixed coefficients; if this set is also rejected,
        /// getImage returns b1 unchanged.
        /// </summary>
        private bool colorCorrection_SetD()
        {
            message += "\n\n ====================   D   ==================\n\n";
            // As in set C, b2__1_1 is assigned 0.004 in the argument list, replacing its initial
            // value.
            bool returnValue = this.colorImages.process3( b0_0 , b0_1 , b0_2 ,
                            b1_00, b1_01, b1_02,
                            b1_10, b1_11, b1_12,
                            b1_20, b1_21, b1_22,
                            b2__0_00, b2__1_1 = 0.004, b2__2_2 );
            if (!returnValue)
            {
                message += this.colorImages.getmessage();
                return false;
            }

            message += "\n\n avg = " +  colorImages.getRedAvg() + "\t" + colorImages.getGreenAvg() + "\t" + colorImages.getBlueAvg() + "\n";

            message += "\n\n avg_2_1 = " + colorImages.getRedAvg_2_1() + "\t" + colorImages.getGreenAvg_2_1() + "\t" + colorImages.getBlueAvg_2_1() + "\n";
            message += "\n\n avg_2_2 = " + colorImages.getRedAvg_2_2() + "\t" + colorImages.getGreenAvg_2_2() + "\t" + colorImages.getBlueAvg_2_2() + "\n";

            message += "\n\n avg_3_1 = " + colorImages.getRedAvg_3_1() + "\t" + colorImages.getGreenAvg_3_1() + "\t" + colorImages.getBlueAvg_3_1() + "\n";
            message += "\n\n avg_3_2 = " + colorImages.getRedAvg_3_2() + "\t" + colorImages.getGreenAvg_3_2() + "\t" + colorImages.getBlueAvg_3_2() + "\n";
            message += "\n\n avg_3_3 = " + colorImages.getRedAvg_3_3() + "\t" + colorImages.getGreenAvg_3_3() + "\t" + colorImages.getBlueAvg_3_3() + "\n";

            int sum = colorImages.getRedAvg() + colorImages.getGreenAvg() + colorImages.getBlueAvg();
            if ( sum > ( 40 + 80 ) )
            {

                this.b1 = null;
                this.b1 = this.colorImages.getColorImage();
                return true;
            }

            return false;
        }


        /// <summary>
        /// Like getImage but runs only set A and keeps its result regardless of the averages;
        /// returns null under the same conditions as getImage.
        /// </summary>
        public System.Drawing.Bitmap getImageKey()
        {

            bool returnValue;
            if (b1 == null)
            {
                message = "Set message \n";
                return null;
            }
            b = b1;
            message = "";
            returnValue = this.colorImages.setImage(b);
            if (!returnValue)
                return null;

            returnValue = this.colorCorrection_SetA_Key();
            if (returnValue)
            {
                return b1;
            }
          
            return b1;
        }

        /// <summary>
        /// Unlike colorCorrection_SetA, a process2 failure returns false without adding
        /// colorImages' message, and success always replaces b1 because no sum threshold is
        /// checked.
        /// </summary>
        private bool colorCorrection_SetA_Key()
        {
            message += "\n\n ==================  A   ====================\n\n";
            bool returnValue = this.colorImages.process2(colorCorrectionR_3_0, colorCorrectionR_3_1, colorCorrectionR_3_2,
                            colorCorrectionG_3_0, colorCorrectionG_3_1, colorCorrectionG_3_2,
                            colorCorrectionB_3_0, colorCorrectionB_3_1, colorCorrectionB_3_2);
            if (!returnValue)
            {
                return false;
            }

            message += "\n\n avg = " + colorImages.getRedAvg() + "\t" + colorImages.getGreenAvg() + "\t" + colorImages.getBlueAvg() + "\n";

            message += "\n\n avg_2_1 = " + colorImages.getRedAvg_2_1() + "\t" + colorImages.getGreenAvg_2_1() + "\t" + colorImages.getBlueAvg_2_1() + "\n";
            message += "\n\n avg_2_2 = " + colorImages.getRedAvg_2_2() + "\t" + colorImages.getGreenAvg_2_2() + "\t" + colorImages.getBlueAvg_2_2() + "\n";


            message += "\n\n avg_3_1 = " + colorImages.getRedAvg_3_1() + "\t" + colorImages.getGreenAvg_3_1() + "\t" + colorImages.getBlueAvg_3_1() + "\n";
            message += "\n\n avg_3_2 = " + colorImages.getRedAvg_3_2() + "\t" + colorImages.getGreenAvg_3_2() + "\t" + colorImages.getBlueAvg_3_2() + "\n";
            message += "\n\n avg_3_3 = " + colorImages.getRedAvg_3_3() + "\t" + colorImages.getGreenAvg_3_3() + "\t" + colorImages.getBlueAvg_3_3() + "\n";


            this.b1 = null;
            this.b1 = this.colorImages.getColorImage();
            return true;
        }

    }
}
