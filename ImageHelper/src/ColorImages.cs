/*
 * Measures the average red, green and blue level of a bitmap and, in the variants that take
 * coefficients, builds a color-corrected copy of it. A caller hands over a bitmap with setImage,
 * runs one process method, then reads results through the get methods and getColorImage; all of
 * them share the fields below, and each run overwrites only the fields it computes. Every process
 * method walks all pixels, either with GetPixel/SetPixel (the _old variants) or through a buffer
 * locked as 24-bit RGB, sums channel values into long totals and divides by the pixel count. A
 * failure returns false and leaves the exception text for getmessage.
 */
using System;
using System.Text;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Peldador.TransApplet80.ImageHelper
{
	/// <summary>
	/// One instance holds one source image and the results of its latest analysis; a second process
	/// call replaces b1 and the average fields that method writes, leaving the others as they were.
	/// </summary>
	public class ColorImages
    {
        /// <summary>
        /// Text of the last exception caught by a process method; a later successful call never
        /// clears it, so an old message can remain after a run that returned true.
        /// </summary>
        private string message = "";

        /// <summary>
        /// Source bitmap set by setImage. Process methods read it and never reassign it; only the
        /// parameterless unsafe process and process2 lock it directly.
        /// </summary>
        private Bitmap b = null;
        /// <summary>
        /// Result image: the methods without coefficients point it at b itself, the coefficient
        /// methods set it to a new bitmap of the same size holding the corrected pixels. It stays
        /// null until a process method gets past its null check.
        /// </summary>
        private Bitmap b1 = null;

        private System.Text.StringBuilder sb = new System.Text.StringBuilder();

        /// <summary>
        /// Whole-image channel averages: the channel's sum over all pixels divided by Width*Height
        /// with integer division, so each lies in 0..255.
        /// </summary>
        private long avgR = 0;
        private long avgG = 0;
        private long avgB = 0;

        /// <summary>
        /// The _2_ fields split each channel at 128: _2_1 collects values 0..127, _2_2 values
        /// 128..255. Each is that band's sum divided by the total pixel count, not by the pixels in
        /// the band, so avgR_2_1 + avgR_2_2 differs from avgR only by truncation; two pixels with
        /// red 100 and 200 give avgR_2_1 = 50, avgR_2_2 = 100, avgR = 150.
        /// </summary>
        private long avgR_2_1 = 0;
        private long avgG_2_1 = 0;
        private long avgB_2_1 = 0;

        private long avgR_2_2 = 0;
        private long avgG_2_2 = 0;
        private long avgB_2_2 = 0;

        /// <summary>
        /// The _3_ fields split each channel into 0..79, 80..159 and 160..255 (_3_1, _3_2, _3_3),
        /// again dividing each band sum by the total pixel count, so the three add up to about the
        /// whole-image average.
        /// </summary>
        private long avgR_3_1 = 0;
        private long avgG_3_1 = 0;
        private long avgB_3_1 = 0;

        private long avgR_3_2 = 0;
        private long avgG_3_2 = 0;
        private long avgB_3_2 = 0;

        private long avgR_3_3 = 0;
        private long avgG_3_3 = 0;
        private long avgB_3_3 = 0;

        /// <summary>
        /// Stores the caller's bitmap by reference, without copying. A null argument returns false
        /// and keeps any earlier image. No analysis runs here, so the average fields still hold the
        /// previous results until a process method is called.
        /// </summary>
        public bool setImage(System.Drawing.Bitmap bInput)
        {
            if (bInput == null) return false;  
            b = null;
            b = bInput;
            return true;
        }


        /// <summary>
        /// Reads each pixel with GetPixel and computes only the three whole-image averages from the
        /// unchanged source values.
        /// </summary>
        public bool process_old()
        {
            try
            {
                // Returns false without touching message, so getmessage can't tell this case from
                // an earlier failure.
                if (b == null) return false;
                b1 = null;
                // No new image is made, so after this call getColorImage returns the caller's own
                // bitmap.
                b1 = b;

                sb = null;
                sb = new System.Text.StringBuilder();

                // long totals leave plenty of room: even 255 per pixel over hundreds of millions
                // of pixels stays far below the long range.
                long vR = 0;
                long vG = 0;
                long vB = 0;

                for (int y = 0; y < b.Height; y++)
                {
                    for (int x = 0; x < b.Width; x++)
                    {
                        System.Drawing.Color pixelColor = b.GetPixel(x, y);

                        int gR = pixelColor.R;
                        vR += gR;

                        int gG = pixelColor.G;
                        vG += gG;

                        int gB = pixelColor.B;
                        vB += gB;                        

                    }
                }
                // Width and Height multiply as int, and the long sum divided by that product
                // truncates: three pixels with red 10, 10 and 11 give 31 / 3 = 10. These
                // assignments run only after the whole loop, so an exception mid-loop leaves the
                // previous averages in place.
                avgR = vR / (b.Height * b.Width);
                avgG = vG / (b.Height * b.Width);
                avgB = vB / (b.Height * b.Width);

                return true;
            }
            catch (Exception exp)
            {
                // Any exception from the loop or the division lands here; fields assigned before
                // the failure, such as b1, keep their new values, and the method reports false.
                message = exp.ToString();
                return false;
            }

        }

        /// <summary>
        /// Same walk as process_old, but also sorts each source value into the two-band and
        /// three-band sums; b1 again becomes the source bitmap itself.
        /// </summary>
        public bool process2_old()
        {
            try
            {
                if (b == null) return false;
                b1 = null;
                b1 = b;

                sb = null;
                sb = new System.Text.StringBuilder();

                long vR = 0;
                long vG = 0;
                long vB = 0;

                long vR_2_1 = 0;
                long vG_2_1 = 0;
                long vB_2_1 = 0;

                long vR_2_2 = 0;
                long vG_2_2 = 0;
                long vB_2_2 = 0;

                long vR_3_1 = 0;
                long vG_3_1 = 0;
                long vB_3_1 = 0;

                long vR_3_2 = 0;
                long vG_3_2 = 0;
                long vB_3_2 = 0;

                long vR_3_3 = 0;
                long vG_3_3 = 0;
                long vB_3_3 = 0;



                for (int y = 0; y < b.Height; y++)
                {
                    for (int x = 0; x < b.Width; x++)
                    {
                        System.Drawing.Color pixelColor = b.GetPixel(x, y);

                        int gR = pixelColor.R;
                        vR += gR;

                        int gG = pixelColor.G;
                        vG += gG;

                        int gB = pixelColor.B;
                        vB += gB;

                        // Higher Half and Lower Half

                        if (gR < 128) vR_2_1 += gR; else vR_2_2 += gR;
                        if (gG < 128) vG_2_1 += gG; else vG_2_2 += gG;
                        if (gB < 128) vB_2_1 += gB; else vB_2_2 += gB;

                        // Exactly one of the three sums receives each value: 79 goes to _3_1, 80
                        // to _3_2, 159 to _3_2 and 160 to _3_3.
                        if (gR < 80) vR_3_1 += gR; else { if (gR < 160) vR_3_2 += gR; else vR_3_3 += gR; }
                        if (gG < 80) vG_3_1 += gG; else { if (gG < 160) vG_3_2 += gG; else vG_3_3 += gG; }
                        if (gB < 80) vB_3_1 += gB; else { if (gB < 160) vB_3_2 += gB; else vB_3_3 += gB; }

                    }
                }
                avgR = vR / (b.Height * b.Width);
                avgG = vG / (b.Height * b.Width);
                avgB = vB / (b.Height * b.Width);

                // Band sums are divided by all pixels, not by the pixels that fell into the band.
                avgR_2_1 = vR_2_1 / (b.Height * b.Width);
                avgG_2_1 = vG_2_1 / (b.Height * b.Width);
                avgB_2_1 = vB_2_1 / (b.Height * b.Width);

                avgR_2_2 = vR_2_2 / (b.Height * b.Width);
                avgG_2_2 = vG_2_2 / (b.Height * b.Width);
                avgB_2_2 = vB_2_2 / (b.Height * b.Width);

                avgR_3_1 = vR_3_1 / (b.Height * b.Width);
                avgG_3_1 = vG_3_1 / (b.Height * b.Width);
                avgB_3_1 = vB_3_1 / (b.Height * b.Width);

                avgR_3_2 = vR_3_2 / (b.Height * b.Width);
                avgG_3_2 = vG_3_2 / (b.Height * b.Width);
                avgB_3_2 = vB_3_2 / (b.Height * b.Width);

                avgR_3_3 = vR_3_3 / (b.Height * b.Width);
                avgG_3_3 = vG_3_3 / (b.Height * b.Width);
                avgB_3_3 = vB_3_3 / (b.Height * b.Width);


                return true;
            }
            catch (Exception exp)
            {
                message = exp.ToString();
                return false;
            }

        }



        /// <summary>
        /// Scales each channel by its own factor, writes the result into a new blank bitmap of the
        /// same size with SetPixel, and averages the scaled values rather than the source ones.
        /// Color.FromArgb with three arguments makes every output pixel opaque, so source alpha is
        /// not carried over.
        /// </summary>
        public bool process_old(double colorCorrectionR, double colorCorrectionG, double colorCorrectionB)
        {
            try
            {
                if (b == null) return false;
                b1 = null;
                // A fresh bitmap, so b is never modified; Bitmap(width, height) creates a 32bpp
                // ARGB image that every pixel of the loop then overwrites.
                b1 = new System.Drawing.Bitmap(b.Width,b.Height);

                sb = null;
                sb = new System.Text.StringBuilder();

                long vR = 0;
                long vG = 0;
                long vB = 0;

                for (int y = 0; y < b.Height; y++)
                {
                    for (int x = 0; x < b.Width; x++)
                    {
                        System.Drawing.Color pixelColor = b.GetPixel(x, y);

                        // The int cast truncates toward zero and only values above 255 are capped:
                        // factor 1.1 on 240 gives 264, stored as 255; factor 0.9 on 101 gives
                        // 90.9, stored as 90. A negative factor yields a negative value that
                        // Color.FromArgb rejects with an exception, which the catch turns into a
                        // false return.
                        int gR = (int)(colorCorrectionR * pixelColor.R);
                        if (gR > 255) gR = 255;
                        vR += gR;

                        int gG = (int)(colorCorrectionG * pixelColor.G);
                        if (gG > 255) gG = 255;
                        vG += gG;

                        int gB = (int)(colorCorrectionB * pixelColor.B);
                        if (gB > 255) gB = 255;
                        vB += gB;

                        // Writes into b1 at the same coordinate; GetPixel keeps reading the
                        // untouched b, so earlier writes never feed later pixels.
                        b1.SetPixel(x, y, System.Drawing.Color.FromArgb(gR,gG,gB));
                    }
                }
                avgR = vR / (b.Height * b.Width);
                avgG = vG / (b.Height * b.Width);
                avgB = vB / (b.Height * b.Width);

                return true;
            }
            catch (Exception exp)
            {
                message = exp.ToString();
                return false;
            }

        }
        /// <summary>
        /// Applies a per-channel quadratic c1*v + c2*v*v, where the _2_1 argument is c1 and the
        /// _2_2 argument is c2, with a pass-through for bright values. Only the whole-image and
        /// two-band averages are filled, so the three-band fields keep whatever an earlier call
        /// left.
        /// </summary>
        public bool process2_old(double colorCorrectionR_2_1, double colorCorrectionR_2_2,
                                    double colorCorrectionG_2_1, double colorCorrectionG_2_2,
                                    double colorCorrectionB_2_1, double colorCorrectionB_2_2)
        {
            try
            {
                if (b == null) return false;
                b1 = null;
                b1 = new System.Drawing.Bitmap(b.Width, b.Height);

                sb = null;
                sb = new System.Text.StringBuilder();

                long vR = 0;
                long vG = 0;
                long vB = 0;
                long vR_2_1 = 0;
                long vG_2_1 = 0;
                long vB_2_1 = 0;
                long vR_2_2 = 0;
                long vG_2_2 = 0;
                long vB_2_2 = 0;

                for (int y = 0; y < b.Height; y++)
                {
                    for (int x = 0; x < b.Width; x++)
                    {
                        System.Drawing.Color pixelColor = b.GetPixel(x, y);

                        // Average

                        int gR = (int)( colorCorrectionR_2_1 * pixelColor.R + colorCorrectionR_2_2 * pixelColor.R * pixelColor.R);
                        // The result is clamped to 0..255 first; the check above 200 then replaces
                        // it with the original value, so bright source values always come through
                        // untouched. With c1 = 1.2 and c2 = -0.001, a source value of 100 gives
                        // 120 - 10 = 110, while 210 stays 210 whatever the coefficients.
                        if (gR > 255) gR = 255;
                        if (gR < 0) gR = 0;
                        if (pixelColor.R > 200) gR = pixelColor.R;
                        vR += gR;

                        int gG = (int)(colorCorrectionG_2_1 * pixelColor.G + colorCorrectionG_2_2 * pixelColor.G * pixelColor.G);
                        if (gG > 255) gG = 255;
                        if (gG < 0) gG = 0;
                        if (pixelColor.G > 200) gG = pixelColor.G;
                        vG += gG;

                        int gB = (int)(colorCorrectionB_2_1 * pixelColor.B + colorCorrectionB_2_2 * pixelColor.B * pixelColor.B);
                        if (gB > 255) gB = 255;
                        if (gB < 0) gB = 0;
                        if (pixelColor.B > 200) gB = pixelColor.B;
                        vB += gB;

                        // The band sums below come from the corrected values just written, not
                        // from the source pixel.
                        b1.SetPixel(x, y, System.Drawing.Color.FromArgb(gR,gG,gB));

                        // Higher / Lower Half

                        if (gR < 128) vR_2_1 += gR; else vR_2_2 += gR;
                        if (gG < 128) vG_2_1 += gG; else vG_2_2 += gG;
                        if (gB < 128) vB_2_1 += gB; else vB_2_2 += gB;

                    }
                }
                // Averages describe the corrected image in b1, not the source in b.
                avgR = vR / (b.Height * b.Width);
                avgG = vG / (b.Height * b.Width);
                avgB = vB / (b.Height * b.Width);

                avgR_2_1 = vR_2_1 / (b.Height * b.Width);
                avgG_2_1 = vG_2_1 / (b.Height * b.Width);
                avgB_2_1 = vB_2_1 / (b.Height * b.Width);

                avgR_2_2 = vR_2_2 / (b.Height * b.Width);
                avgG_2_2 = vG_2_2 / (b.Height * b.Width);
                avgB_2_2 = vB_2_2 / (b.Height * b.Width);


                return true;
            }
            catch (Exception exp)
            {
                message = exp.ToString();
                return false;
            }

        }
        /// <summary>
        /// Same as the six-argument overload with a constant term added to each channel's
        /// quadratic, and it also fills the three-band averages. The two overloads share a name and
        /// differ only in argument count, so passing six or nine doubles picks the variant.
        /// </summary>
        public bool process2_old(double colorCorrectionR_3_0, double colorCorrectionR_3_1, double colorCorrectionR_3_2,
                                    double colorCorrectionG_3_0, double colorCorrectionG_3_1, double colorCorrectionG_3_2,
                                    double colorCorrectionB_3_0, double colorCorrectionB_3_1, double colorCorrectionB_3_2)
        {
            try
            {
                if (b == null) return false;
                b1 = null;
                b1 = new System.Drawing.Bitmap(b.Width, b.Height);

                sb = null;
                sb = new System.Text.StringBuilder();

                long vR = 0;
                long vG = 0;
                long vB = 0;
                long vR_2_1 = 0;
                long vG_2_1 = 0;
                long vB_2_1 = 0;
                long vR_2_2 = 0;
                long vG_2_2 = 0;
                long vB_2_2 = 0;
                long vR_3_1 = 0;
                long vG_3_1 = 0;
                long vB_3_1 = 0;
                long vR_3_2 = 0;
                long vG_3_2 = 0;
                long vB_3_2 = 0;
                long vR_3_3 = 0;
                long vG_3_3 = 0;
                long vB_3_3 = 0;


                for (int y = 0; y < b.Height; y++)
                {
                    for (int x = 0; x < b.Width; x++)
                    {
                        System.Drawing.Color pixelColor = b.GetPixel(x, y);

                        // Constant first, then linear and squared terms: 5 + 1.0*50 + 0.002*2500 =
                        // 60 for a source value of 50.
                        int gR = (int)(colorCorrectionR_3_0 + colorCorrectionR_3_1 * pixelColor.R + colorCorrectionR_3_2 * pixelColor.R * pixelColor.R);
                        if (gR > 255) gR = 255;
                        if (gR < 0) gR = 0;
                        // The pass-through applies after the constant term, so coefficients have
                        // no effect on any source value above 200.
                        if (pixelColor.R > 200) gR = pixelColor.R;
                        vR += gR;

                        int gG = (int)(colorCorrectionG_3_0 + colorCorrectionG_3_1 * pixelColor.G + colorCorrectionG_3_2 * pixelColor.G * pixelColor.G);
                        if (gG > 255) gG = 255;
                        if (gG < 0) gG = 0;
                        if (pixelColor.G > 200) gG = pixelColor.G;
                        vG += gG;

                        int gB = (int)(colorCorrectionB_3_0 + colorCorrectionB_3_1 * pixelColor.B + colorCorrectionB_3_2 * pixelColor.B * pixelColor.B);
                        if (gB > 255) gB = 255;
                        if (gB < 0) gB = 0;
                        if (pixelColor.B > 200) gB = pixelColor.B;
                        vB += gB;

                        b1.SetPixel(x, y, System.Drawing.Color.FromArgb(gR,gG,gB));

                        // Higher / Lower Half

                        if (gR < 128) vR_2_1 += gR; else vR_2_2 += gR;
                        if (gG < 128) vG_2_1 += gG; else vG_2_2 += gG;
                        if (gB < 128) vB_2_1 += gB; else vB_2_2 += gB;

                        // Three bands from the corrected value, with the same 80 and 160
                        // boundaries as process2_old.
                        if (gR < 80) vR_3_1 += gR; else { if (gR < 160) vR_3_2 += gR; else vR_3_3 += gR; }
                        if (gG < 80) vG_3_1 += gG; else { if (gG < 160) vG_3_2 += gG; else vG_3_3 += gG; }
                        if (gB < 80) vB_3_1 += gB; else { if (gB < 160) vB_3_2 += gB; else vB_3_3 += gB; }

                    }
                }
                avgR = vR / (b.Height * b.Width);
                avgG = vG / (b.Height * b.Width);
                avgB = vB / (b.Height * b.Width);

                avgR_2_1 = vR_2_1 / (b.Height * b.Width);
                avgG_2_1 = vG_2_1 / (b.Height * b.Width);
                avgB_2_1 = vB_2_1 / (b.Height * b.Width);

                avgR_2_2 = vR_2_2 / (b.Height * b.Width);
                avgG_2_2 = vG_2_2 / (b.Height * b.Width);
                avgB_2_2 = vB_2_2 / (b.Height * b.Width);

                avgR_3_1 = vR_3_1 / (b.Height * b.Width);
                avgG_3_1 = vG_3_1 / (b.Height * b.Width);
                avgB_3_1 = vB_3_1 / (b.Height * b.Width);

                avgR_3_2 = vR_3_2 / (b.Height * b.Width);
                avgG_3_2 = vG_3_2 / (b.Height * b.Width);
                avgB_3_2 = vB_3_2 / (b.Height * b.Width);

                avgR_3_3 = vR_3_3 / (b.Height * b.Width);
                avgG_3_3 = vG_3_3 / (b.Height * b.Width);
                avgB_3_3 = vB_3_3 / (b.Height * b.Width);


                return true;
            }
            catch (Exception exp)
            {
                message = exp.ToString();
                return false;
            }

        }

        /// <summary>
        /// Full color mix: each output channel is a constant plus a weighted sum of all three
        /// source channels plus a squared term of its own channel, with the same clamp and
        /// pass-through above 200 as process2_old. In the code a1_00, a1_01, a1_02 weight R, G, B
        /// in the red output, a1_10..a1_12 in green and a1_20..a1_22 in blue; a0_0..a0_2 are the
        /// constants, and a2__0_00, a2__1_1, a2__2_2 multiply R*R, G*G and B*B.
        /// </summary>
        public bool process3_old(double a0_0, double a0_1, double a0_2,
                                double a1_00, double a1_01, double a1_02,
                                double a1_10, double a1_11, double a1_12,
                                double a1_20, double a1_21, double a1_22,
                                double a2__0_00, double a2__1_1, double a2__2_2)
        {
            try
            {
                if (b == null) return false;
                b1 = null;
                b1 = new System.Drawing.Bitmap(b.Width, b.Height);

                sb = null;
                sb = new System.Text.StringBuilder();

                long vR = 0;
                long vG = 0;
                long vB = 0;
                long vR_2_1 = 0;
                long vG_2_1 = 0;
                long vB_2_1 = 0;
                long vR_2_2 = 0;
                long vG_2_2 = 0;
                long vB_2_2 = 0;
                long vR_3_1 = 0;
                long vG_3_1 = 0;
                long vB_3_1 = 0;
                long vR_3_2 = 0;
                long vG_3_2 = 0;
                long vB_3_2 = 0;
                long vR_3_3 = 0;
                long vG_3_3 = 0;
                long vB_3_3 = 0;


                for (int y = 0; y < b.Height; y++)
                {
                    for (int x = 0; x < b.Width; x++)
                    {
                        System.Drawing.Color pixelColor = b.GetPixel(x, y);

                        // All three outputs read pixelColor, the unchanged source, so the order of
                        // computing red, green and blue doesn't matter. With a1_00 = 0.9, a1_01 =
                        // 0.1 and every other coefficient 0, a pixel with R 100 and G 200 gets red
                        // 90 + 20 = 110.
                        int gR = (int)(a0_0 + a1_00 * pixelColor.R + a1_01 * pixelColor.G + a1_02 * pixelColor.B + a2__0_00 * pixelColor.R * pixelColor.R);
                        if (gR > 255) gR = 255;
                        if (gR < 0) gR = 0;
                        // The pass-through looks only at the pixel's own channel: a red above 200
                        // keeps its red unchanged even when the other weights would move it.
                        if (pixelColor.R > 200) gR = pixelColor.R;
                        vR += gR;

                        int gG = (int)(a0_1 + a1_10 * pixelColor.R + a1_11 * pixelColor.G + a1_12 * pixelColor.B + a2__1_1 * pixelColor.G * pixelColor.G);
                        if (gG > 255) gG = 255;
                        if (gG < 0) gG = 0;
                        if (pixelColor.G > 200) gG = pixelColor.G;
                        vG += gG;

                        int gB = (int)(a0_2 + a1_20 * pixelColor.R + a1_21 * pixelColor.G + a1_22 * pixelColor.B + a2__2_2 * pixelColor.B * pixelColor.B);
                        if (gB > 255) gB = 255;
                        if (gB < 0) gB = 0;
                        if (pixelColor.B > 200) gB = pixelColor.B;
                        vB += gB;

                        b1.SetPixel(x, y, System.Drawing.Color.FromArgb(gR, gG, gB));

                        // Higher / Lower Half

                        if (gR < 128) vR_2_1 += gR; else vR_2_2 += gR;
                        if (gG < 128) vG_2_1 += gG; else vG_2_2 += gG;
                        if (gB < 128) vB_2_1 += gB; else vB_2_2 += gB;

                        if (gR < 80) vR_3_1 += gR; else { if (gR < 160) vR_3_2 += gR; else vR_3_3 += gR; }
                        if (gG < 80) vG_3_1 += gG; else { if (gG < 160) vG_3_2 += gG; else vG_3_3 += gG; }
                        if (gB < 80) vB_3_1 += gB; else { if (gB < 160) vB_3_2 += gB; else vB_3_3 += gB; }

                    }
                }
                // Averages and band sums reflect the mixed and clamped values written into b1.
                avgR = vR / (b.Height * b.Width);
                avgG = vG / (b.Height * b.Width);
                avgB = vB / (b.Height * b.Width);

                avgR_2_1 = vR_2_1 / (b.Height * b.Width);
                avgG_2_1 = vG_2_1 / (b.Height * b.Width);
                avgB_2_1 = vB_2_1 / (b.Height * b.Width);

                avgR_2_2 = vR_2_2 / (b.Height * b.Width);
                avgG_2_2 = vG_2_2 / (b.Height * b.Width);
                avgB_2_2 = vB_2_2 / (b.Height * b.Width);

                avgR_3_1 = vR_3_1 / (b.Height * b.Width);
                avgG_3_1 = vG_3_1 / (b.Height * b.Width);
                avgB_3_1 = vB_3_1 / (b.Height * b.Width);

                avgR_3_2 = vR_3_2 / (b.Height * b.Width);
                avgG_3_2 = vG_3_2 / (b.Height * b.Width);
                avgB_3_2 = vB_3_2 / (b.Height * b.Width);

                avgR_3_3 = vR_3_3 / (b.Height * b.Width);
                avgG_3_3 = vG_3_3 / (b.Height * b.Width);
                avgB_3_3 = vB_3_3 / (b.Height * b.Width);


                return true;
            }
            catch (Exception exp)
            {
                message = exp.ToString();
                return false;
            }

        }



        /// <summary>
        /// The cast from long loses nothing because every average lies in 0..255. Before any
        /// successful process call all getters return 0, since the fields start at zero.
        /// </summary>
        public int getRedAvg()
        {
            return (int)avgR;
        }

        public int getGreenAvg()
        {
            return (int)avgG;
        }

        public int getBlueAvg()
        {
            return (int)avgB;
        }

        /// <summary>
        /// Band getters; a value reflects the current image only after a method that fills that
        /// band, otherwise it is 0 or left over from an earlier call.
        /// </summary>
        public int getRedAvg_2_1() { return (int)avgR_2_1; }
        public int getGreenAvg_2_1() { return (int)avgG_2_1; }
        public int getBlueAvg_2_1() { return (int)avgB_2_1; }
        public int getRedAvg_2_2() { return (int)avgR_2_2; }
        public int getGreenAvg_2_2() { return (int)avgG_2_2; }
        public int getBlueAvg_2_2() { return (int)avgB_2_2; }

        public int getRedAvg_3_1() { return (int)avgR_3_1; }
        public int getGreenAvg_3_1() { return (int)avgG_3_1; }
        public int getBlueAvg_3_1() { return (int)avgB_3_1; }
        public int getRedAvg_3_2() { return (int)avgR_3_2; }
        public int getGreenAvg_3_2() { return (int)avgG_3_2; }
        public int getBlueAvg_3_2() { return (int)avgB_3_2; }
        public int getRedAvg_3_3() { return (int)avgR_3_3; }
        public int getGreenAvg_3_3() { return (int)avgG_3_3; }
        public int getBlueAvg_3_3() { return (int)avgB_3_3; }


        /// <summary>
        /// Returns the same reference every time: after process, process2, process_old or
        /// process2_old without coefficients it is the caller's own bitmap, after a coefficient
        /// variant the corrected copy, and null before any process call has run.
        /// </summary>
        public System.Drawing.Bitmap getColorImage()
        {
            return b1;
        }

        /// <summary>
        /// Returns the text from Exception.ToString(), which includes the exception type, message
        /// and stack trace.
        /// </summary>
        public string getmessage()
        {
            return message;
        }



        //
        // Process() => unsafe version (faster)
        // => b1 same size as b
        //
        public unsafe bool process()
        {
            
            try
            {

                // A missing image returns false before b1 or any field is touched.
                if (b == null) return false;
                b1 = null;
                b1 = b;

                sb = null;
                sb = new System.Text.StringBuilder();
          
                long vR = 0;
                long vG = 0;
                long vB = 0;
      
                // LockBits asks for Format24bppRgb, so each pixel is read as three bytes in the
                // order blue, green, red, whatever format b1 holds; because b1 is b here, the
                // caller's own bitmap is the one locked, read-only so unlocking leaves it as it was.
                BitmapData bitmapData1 = b1.LockBits(new Rectangle(0, 0, b1.Width, b1.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                System.IntPtr Scan0_1 = bitmapData1.Scan0;
                unsafe
                {

                    byte* p1 = (byte*)(void*)Scan0_1;

                    // Padding bytes at the end of each row: Stride is the row length rounded up to
                    // a multiple of 4, so width 5 needs 15 bytes, Stride is 16 and nOffset is 1.
                    // Skipping it after each row keeps p1 on the first pixel of the next row.
                    int nOffset = bitmapData1.Stride - b.Width * 3;


                    for (int y = 0; y < b.Height; ++y)
                    {
                        for (int x = 0; x < b.Width; ++x)
                        {
                            // In the 24bpp layout the bytes of a pixel are blue, green, red, so
                            // index 2 is red.
                            byte b2 = p1[0];
                            byte g2 = p1[1];
                            byte r2 = p1[2];

                            int r2c = r2;
                            int g2c = g2;
                            int b2c = b2;


                            vR += r2c;
                            vG += g2c;
                            vB += b2c;
                         
                            // Three bytes per pixel in the 24bpp layout requested from LockBits.
                            p1 += 3;
                            
                        }

                        p1 += nOffset;
                    }

                }
                // Releases the lock taken above; LockBits on a bitmap that is still locked throws,
                // so the next call on the same image needs this unlock.
                b1.UnlockBits(bitmapData1);

                // Same integer averaging as process_old, from the raw bytes.
                avgR = vR / (b.Height * b.Width);
                avgG = vG / (b.Height * b.Width);
                avgB = vB / (b.Height * b.Width);

                return true;
            }
            catch (Exception exp)
            {
                message = exp.ToString();
                return false;
            }            

        }

        //
        // Process() => unsafe version (faster)
        // => b1 same size as b
        //
        public unsafe bool process(double colorCorrectionR, double colorCorrectionG, double colorCorrectionB)
        {

            try
            {

                if (b == null) return false;
                b1 = null;
                // new Bitmap(b) copies the source, so corrections are written into b1 and the
                // caller's image stays as it was.
                b1 = new System.Drawing.Bitmap(b);

                sb = null;
                sb = new System.Text.StringBuilder();

                long vR = 0;
                long vG = 0;
                long vB = 0;

                // ReadWrite, so the bytes written through p1 go back into b1 when UnlockBits runs.
                BitmapData bitmapData1 = b1.LockBits(new Rectangle(0, 0, b1.Width, b1.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                System.IntPtr Scan0_1 = bitmapData1.Scan0;
                unsafe
                {

                    byte* p1 = (byte*)(void*)Scan0_1;

                    // Loop bounds and padding use b's size, which equals b1's because b1 was
                    // copied from it.
                    int nOffset = bitmapData1.Stride - b.Width * 3;


                    for (int y = 0; y < b.Height; ++y)
                    {
                        for (int x = 0; x < b.Width; ++x)
                        {
                            // All three bytes are read before any is overwritten.
                            byte b2 = p1[0];
                            byte g2 = p1[1];
                            byte r2 = p1[2];

                            // Same scaling as process_old: truncated toward zero and capped at
                            // 255, so 1.5 on 200 gives 300, stored as 255. The capped value is
                            // both summed and written back.
                            int r2c = (int)(colorCorrectionR * r2);
                            if (r2c > 255) r2c = 255;
                            vR += r2c;
                            // The write lands in the byte just read; the source value is already
                            // held in r2, so the green and blue steps are unaffected.
                            p1[2] = (byte)(r2c);

                            int g2c = (int)(colorCorrectionG * g2);
                            if (g2c > 255) g2c = 255;
                            vG += g2c;
                            p1[1] = (byte)(g2c);

                            int b2c = (int)(colorCorrectionB * b2);
                            if (b2c > 255) b2c = 255;
                            vB += b2c;
                            p1[0] = (byte)(b2c);

                            p1 += 3;

                        }

                        // Skip the row padding so the next row starts at its first pixel.
                        p1 += nOffset;
                    }

                }
                b1.UnlockBits(bitmapData1);

                // Averages describe the scaled image in b1.
                avgR = vR / (b.Height * b.Width);
                avgG = vG / (b.Height * b.Width);
                avgB = vB / (b.Height * b.Width);

                return true;
            }
            catch (Exception exp)
            {
                message = exp.ToString();
                return false;
            }

        }

        //
        // Process() => unsafe version (faster)
        // => b1 same size as b
        //
        public unsafe bool process2()
        {
            
            try
            {

                // Returns false before touching b1 or any field when no image was set.
                if (b == null) return false;
                b1 = null;
                // b1 is the source bitmap itself, so the read-only lock below is taken on the
                // caller's image.
                b1 = b;

                sb = null;
                sb = new System.Text.StringBuilder();
          
                long vR = 0;
                long vG = 0;
                long vB = 0;


                long vR_2_1 = 0;
                long vG_2_1 = 0;
                long vB_2_1 = 0;

                long vR_2_2 = 0;
                long vG_2_2 = 0;
                long vB_2_2 = 0;

                long vR_3_1 = 0;
                long vG_3_1 = 0;
                long vB_3_1 = 0;

                long vR_3_2 = 0;
                long vG_3_2 = 0;
                long vB_3_2 = 0;

                long vR_3_3 = 0;
                long vG_3_3 = 0;
                long vB_3_3 = 0;

                BitmapData bitmapData1 = b1.LockBits(new Rectangle(0, 0, b1.Width, b1.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                System.IntPtr Scan0_1 = bitmapData1.Scan0;
                unsafe
                {

                    byte* p1 = (byte*)(void*)Scan0_1;

                    int nOffset = bitmapData1.Stride - b.Width * 3;


                    for (int y = 0; y < b.Height; ++y)
                    {
                        for (int x = 0; x < b.Width; ++x)
                        {
                            byte b2 = p1[0];
                            byte g2 = p1[1];
                            byte r2 = p1[2];

                            // No correction is applied; the band sums below use the raw source
                            // bytes.
                            int r2c = r2;
                            int g2c = g2;
                            int b2c = b2;


                            vR += r2c;
                            vG += g2c;
                            vB += b2c;

                            // Higher Half and Lower Half

                            if (r2c < 128) vR_2_1 += r2c; else vR_2_2 += r2c;
                            if (g2c < 128) vG_2_1 += g2c; else vG_2_2 += g2c;
                            if (b2c < 128) vB_2_1 += b2c; else vB_2_2 += b2c;

                            // Same three bands as process2_old: below 80, 80 to 159, 160 and
                            // above.
                            if (r2c < 80) vR_3_1 += r2c; else { if (r2c < 160) vR_3_2 += r2c; else vR_3_3 += r2c; }
                            if (g2c < 80) vG_3_1 += g2c; else { if (g2c < 160) vG_3_2 += g2c; else vG_3_3 += g2c; }
                            if (b2c < 80) vB_3_1 += b2c; else { if (b2c < 160) vB_3_2 += b2c; else vB_3_3 += b2c; }

                            p1 += 3;
                            
                        }

                        p1 += nOffset;
                    }

                }
                b1.UnlockBits(bitmapData1);

                // Every average, band or not, is divided by the total pixel count.
                avgR = vR / (b.Height * b.Width);
                avgG = vG / (b.Height * b.Width);
                avgB = vB / (b.Height * b.Width);

                avgR_2_1 = vR_2_1 / (b.Height * b.Width);
                avgG_2_1 = vG_2_1 / (b.Height * b.Width);
                avgB_2_1 = vB_2_1 / (b.Height * b.Width);

                avgR_2_2 = vR_2_2 / (b.Height * b.Width);
                avgG_2_2 = vG_2_2 / (b.Height * b.Width);
                avgB_2_2 = vB_2_2 / (b.Height * b.Width);

                avgR_3_1 = vR_3_1 / (b.Height * b.Width);
                avgG_3_1 = vG_3_1 / (b.Height * b.Width);
                avgB_3_1 = vB_3_1 / (b.Height * b.Width);

                avgR_3_2 = vR_3_2 / (b.Height * b.Width);
                avgG_3_2 = vG_3_2 / (b.Height * b.Width);
                avgB_3_2 = vB_3_2 / (b.Height * b.Width);

                avgR_3_3 = vR_3_3 / (b.Height * b.Width);
                avgG_3_3 = vG_3_3 / (b.Height * b.Width);
                avgB_3_3 = vB_3_3 / (b.Height * b.Width);


                return true;
            }
            catch (Exception exp)
            {
                message = exp.ToString();
                return false;
            }            

        }

        //
        // Process() => unsafe version (faster)
        // => b1 same size as b
        //
        public unsafe bool process2(double colorCorrectionR_2_1, double colorCorrectionR_2_2, 
                                    double colorCorrectionG_2_1, double colorCorrectionG_2_2,
                                    double colorCorrectionB_2_1, double colorCorrectionB_2_2)
        {

            try
            {

                if (b == null) return false;
                b1 = null;
                // Copy of the source; corrections are written into it through the locked buffer,
                // leaving b untouched.
                b1 = new System.Drawing.Bitmap(b);


                sb = null;
                sb = new System.Text.StringBuilder();

                long vR = 0;
                long vG = 0;
                long vB = 0;
                long vR_2_1 = 0;
                long vG_2_1 = 0;
                long vB_2_1 = 0;
                long vR_2_2 = 0;
                long vG_2_2 = 0;
                long vB_2_2 = 0;

                // ReadWrite lock so the written bytes reach b1 on unlock.
                BitmapData bitmapData1 = b1.LockBits(new Rectangle(0, 0, b1.Width, b1.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                System.IntPtr Scan0_1 = bitmapData1.Scan0;
                unsafe
                {

                    byte* p1 = (byte*)(void*)Scan0_1;
                    int nOffset = bitmapData1.Stride - b.Width * 3;


                    for (int y = 0; y < b.Height; ++y)
                    {
                        for (int x = 0; x < b.Width; ++x)
                        {
                            byte b2 = p1[0];
                            byte g2 = p1[1];
                            byte r2 = p1[2];

                            // Quadratic without constant, computed in double and truncated: c1 =
                            // 1.1 and c2 = 0.0005 on 100 give 110 + 5 = 115.
                            int r2c = (int)(colorCorrectionR_2_1 * r2 + colorCorrectionR_2_2 * r2 * r2);
                            if (r2c > 255) r2c = 255;
                            if (r2c < 0) r2c = 0;
                            // A source byte above 200 is written back unchanged, overriding the
                            // clamped result.
                            if (r2 > 200) r2c = r2;
                            vR += r2c;
                            p1[2] = (byte)(r2c);

                            int g2c = (int)(colorCorrectionG_2_1 * g2 + colorCorrectionG_2_2 * g2 * g2);
                            if (g2c > 255) g2c = 255;
                            if (g2c < 0) g2c = 0;
                            if (g2 > 200) g2c = g2;
                            vG += g2c;
                            p1[1] = (byte)(g2c);

                            int b2c = (int)(colorCorrectionB_2_1 * b2 + colorCorrectionB_2_2 * b2 * b2);
                            if (b2c > 255) b2c = 255;
                            if (b2c < 0) b2c = 0;
                            if (b2 > 200) b2c = b2;
                            vB += b2c;
                            p1[0] = (byte)(b2c);

                            // Higher Half and Lower Half

                            if (r2c < 128) vR_2_1 += r2c; else vR_2_2 += r2c;
                            if (g2c < 128) vG_2_1 += g2c; else vG_2_2 += g2c;
                            if (b2c < 128) vB_2_1 += b2c; else vB_2_2 += b2c;

                            // Only the two-band sums are filled here; the three-band fields keep
                            // their earlier values.
                            p1 += 3;

                        }

                        p1 += nOffset;
                    }

                }
                b1.UnlockBits(bitmapData1);

                // Averages describe the corrected image in b1.
                avgR = vR / (b.Height * b.Width);
                avgG = vG / (b.Height * b.Width);
                avgB = vB / (b.Height * b.Width);

                avgR_2_1 = vR_2_1 / (b.Height * b.Width);
                avgG_2_1 = vG_2_1 / (b.Height * b.Width);
                avgB_2_1 = vB_2_1 / (b.Height * b.Width);

                avgR_2_2 = vR_2_2 / (b.Height * b.Width);
                avgG_2_2 = vG_2_2 / (b.Height * b.Width);
                avgB_2_2 = vB_2_2 / (b.Height * b.Width);


                return true;
            }
            catch (Exception exp)
            {
                message = exp.ToString();
                return false;
            }

        }

        //
        // Process() => unsafe version (faster)
        // => b1 same size as b
        //
        public unsafe bool process2(double colorCorrectionR_3_0, double colorCorrectionR_3_1, double colorCorrectionR_3_2,
                                    double colorCorrectionG_3_0, double colorCorrectionG_3_1, double colorCorrectionG_3_2,
                                    double colorCorrectionB_3_0, double colorCorrectionB_3_1, double colorCorrectionB_3_2)
        {

            try
            {

                if (b == null) return false;
                b1 = null;
                // Copy of the source; b is never written.
                b1 = new System.Drawing.Bitmap(b);


                sb = null;
                sb = new System.Text.StringBuilder();

                long vR = 0;
                long vG = 0;
                long vB = 0;
                long vR_2_1 = 0;
                long vG_2_1 = 0;
                long vB_2_1 = 0;
                long vR_2_2 = 0;
                long vG_2_2 = 0;
                long vB_2_2 = 0;
                long vR_3_1 = 0;
                long vG_3_1 = 0;
                long vB_3_1 = 0;
                long vR_3_2 = 0;
                long vG_3_2 = 0;
                long vB_3_2 = 0;
                long vR_3_3 = 0;
                long vG_3_3 = 0;
                long vB_3_3 = 0;


                // ReadWrite lock so the corrected bytes are stored into b1 when UnlockBits runs.
                BitmapData bitmapData1 = b1.LockBits(new Rectangle(0, 0, b1.Width, b1.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                System.IntPtr Scan0_1 = bitmapData1.Scan0;
                unsafe
                {

                    byte* p1 = (byte*)(void*)Scan0_1;
                    int nOffset = bitmapData1.Stride - b.Width * 3;


                    for (int y = 0; y < b.Height; ++y)
                    {
                        for (int x = 0; x < b.Width; ++x)
                        {
                            byte b2 = p1[0];
                            byte g2 = p1[1];
                            byte r2 = p1[2];

                            // Constant plus linear plus squared term, e.g. 5 + 1.0*50 + 0.002*2500
                            // = 60 for a source byte of 50; then clamped to 0..255.
                            int r2c = (int)(colorCorrectionR_3_0 + colorCorrectionR_3_1 * r2 + colorCorrectionR_3_2 * r2 * r2);
                            if (r2c > 255) r2c = 255;
                            if (r2c < 0) r2c = 0;
                            // Bright source bytes above 200 pass through unchanged, overriding the
                            // formula.
                            if (r2 > 200) r2c = r2;
                            vR += r2c;
                            p1[2] = (byte)(r2c);

                            int g2c = (int)(colorCorrectionG_3_0 + colorCorrectionG_3_1 * g2 + colorCorrectionG_3_2 * g2 * g2);
                            if (g2c > 255) g2c = 255;
                            if (g2c < 0) g2c = 0;
                            if (g2 > 200) g2c = g2;
                            vG += g2c;
                            p1[1] = (byte)(g2c);

                            int b2c = (int)(colorCorrectionB_3_0 + colorCorrectionB_3_1 * b2 + colorCorrectionB_3_2 * b2 * b2);
                            if (b2c > 255) b2c = 255;
                            if (b2c < 0) b2c = 0;
                            if (b2 > 200) b2c = b2;
                            vB += b2c;
                            p1[0] = (byte)(b2c);

                            // Higher Half and Lower Half

                            if (r2c < 128) vR_2_1 += r2c; else vR_2_2 += r2c;
                            if (g2c < 128) vG_2_1 += g2c; else vG_2_2 += g2c;
                            if (b2c < 128) vB_2_1 += b2c; else vB_2_2 += b2c;

                            // Three bands from the corrected value, boundaries 80 and 160.
                            if (r2c < 80) vR_3_1 += r2c; else { if (r2c < 160) vR_3_2 += r2c; else vR_3_3 += r2c; }
                            if (g2c < 80) vG_3_1 += g2c; else { if (g2c < 160) vG_3_2 += g2c; else vG_3_3 += g2c; }
                            if (b2c < 80) vB_3_1 += b2c; else { if (b2c < 160) vB_3_2 += b2c; else vB_3_3 += b2c; }

                            p1 += 3;

                        }

                        p1 += nOffset;
                    }

                }
                b1.UnlockBits(bitmapData1);

                // All nine averages plus the three whole-image ones are refreshed by this
                // overload.
                avgR = vR / (b.Height * b.Width);
                avgG = vG / (b.Height * b.Width);
                avgB = vB / (b.Height * b.Width);

                avgR_2_1 = vR_2_1 / (b.Height * b.Width);
                avgG_2_1 = vG_2_1 / (b.Height * b.Width);
                avgB_2_1 = vB_2_1 / (b.Height * b.Width);

                avgR_2_2 = vR_2_2 / (b.Height * b.Width);
                avgG_2_2 = vG_2_2 / (b.Height * b.Width);
                avgB_2_2 = vB_2_2 / (b.Height * b.Width);

                avgR_3_1 = vR_3_1 / (b.Height * b.Width);
                avgG_3_1 = vG_3_1 / (b.Height * b.Width);
                avgB_3_1 = vB_3_1 / (b.Height * b.Width);

                avgR_3_2 = vR_3_2 / (b.Height * b.Width);
                avgG_3_2 = vG_3_2 / (b.Height * b.Width);
                avgB_3_2 = vB_3_2 / (b.Height * b.Width);

                avgR_3_3 = vR_3_3 / (b.Height * b.Width);
                avgG_3_3 = vG_3_3 / (b.Height * b.Width);
                avgB_3_3 = vB_3_3 / (b.Height * b.Width);


                return true;
            }
            catch (Exception exp)
            {
                message = exp.ToString();
                return false;
            }

        }

        //
        // Process() => unsafe version (faster)
        // => b1 same size as b
        //
        public unsafe bool process3(double a0_0, double a0_1, double a0_2,
                                    double a1_00, double a1_01, double a1_02,
                                    double a1_10, double a1_11, double a1_12,
                                    double a1_20, double a1_21, double a1_22,
                                    double a2__0_00, double a2__1_1, double a2__2_2)
        {

            try
            {

                if (b == null) return false;
                b1 = null;
                // Copy of the source; the mixed colors are written into it.
                b1 = new System.Drawing.Bitmap(b);


                sb = null;
                sb = new System.Text.StringBuilder();

                long vR = 0;
                long vG = 0;
                long vB = 0;
                long vR_2_1 = 0;
                long vG_2_1 = 0;
                long vB_2_1 = 0;
                long vR_2_2 = 0;
                long vG_2_2 = 0;
                long vB_2_2 = 0;
                long vR_3_1 = 0;
                long vG_3_1 = 0;
                long vB_3_1 = 0;
                long vR_3_2 = 0;
                long vG_3_2 = 0;
                long vB_3_2 = 0;
                long vR_3_3 = 0;
                long vG_3_3 = 0;
                long vB_3_3 = 0;


                // ReadWrite lock so the mixed bytes are stored into b1 when UnlockBits runs.
                BitmapData bitmapData1 = b1.LockBits(new Rectangle(0, 0, b1.Width, b1.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                System.IntPtr Scan0_1 = bitmapData1.Scan0;
                unsafe
                {

                    byte* p1 = (byte*)(void*)Scan0_1;
                    int nOffset = bitmapData1.Stride - b.Width * 3;


                    for (int y = 0; y < b.Height; ++y)
                    {
                        for (int x = 0; x < b.Width; ++x)
                        {
                            // All three source bytes are copied into locals before any write. Red
                            // is written before green and blue are computed, so reading p1 again
                            // later would mix new red with old green and blue.
                            byte b2 = p1[0];
                            byte g2 = p1[1];
                            byte r2 = p1[2];

                            // Same cross-channel formula as process3_old, from the locked bytes;
                            // with identity weights (a1_00, a1_11, a1_22 set to 1, everything else
                            // 0) each pixel comes out unchanged.
                            int r2c = (int)(a0_0 + a1_00 * r2 + a1_01 * g2 + a1_02 * b2 + a2__0_00 * r2 * r2);
                            if (r2c > 255) r2c = 255;
                            if (r2c < 0) r2c = 0;
                            if (r2 > 200) r2c = r2;
                            vR += r2c;
                            // Stores the clamped or passed-through red into the pixel's red byte.
                            p1[2] = (byte)(r2c);

                            int g2c = (int)(a0_1 + a1_10 * r2 + a1_11 * g2 + a1_12 * b2 + a2__1_1 * g2 * g2);
                            if (g2c > 255) g2c = 255;
                            if (g2c < 0) g2c = 0;
                            if (g2 > 200) g2c = g2;
                            vG += g2c;
                            p1[1] = (byte)(g2c);

                            int b2c = (int)(a0_2 + a1_20 * r2 + a1_21 * g2 + a1_22 * b2 + a2__2_2 * b2 * b2);
                            if (b2c > 255) b2c = 255;
                            if (b2c < 0) b2c = 0;
                            if (b2 > 200) b2c = b2;
                            vB += b2c;
                            p1[0] = (byte)(b2c);

                            // Higher Half and Lower Half

                            if (r2c < 128) vR_2_1 += r2c; else vR_2_2 += r2c;
                            if (g2c < 128) vG_2_1 += g2c; else vG_2_2 += g2c;
                            if (b2c < 128) vB_2_1 += b2c; else vB_2_2 += b2c;

                            // Three bands from the mixed value, boundaries 80 and 160.
                            if (r2c < 80) vR_3_1 += r2c; else { if (r2c < 160) vR_3_2 += r2c; else vR_3_3 += r2c; }
                            if (g2c < 80) vG_3_1 += g2c; else { if (g2c < 160) vG_3_2 += g2c; else vG_3_3 += g2c; }
                            if (b2c < 80) vB_3_1 += b2c; else { if (b2c < 160) vB_3_2 += b2c; else vB_3_3 += b2c; }

                            p1 += 3;

                        }

                        p1 += nOffset;
                    }

                }
                b1.UnlockBits(bitmapData1);

                // Averages and band sums reflect the mixed and clamped values written into b1.
                avgR = vR / (b.Height * b.Width);
                avgG = vG / (b.Height * b.Width);
                avgB = vB / (b.Height * b.Width);

                avgR_2_1 = vR_2_1 / (b.Height * b.Width);
                avgG_2_1 = vG_2_1 / (b.Height * b.Width);
                avgB_2_1 = vB_2_1 / (b.Height * b.Width);

                avgR_2_2 = vR_2_2 / (b.Height * b.Width);
                avgG_2_2 = vG_2_2 / (b.Height * b.Width);
                avgB_2_2 = vB_2_2 / (b.Height * b.Width);

                avgR_3_1 = vR_3_1 / (b.Height * b.Width);
                avgG_3_1 = vG_3_1 / (b.Height * b.Width);
                avgB_3_1 = vB_3_1 / (b.Height * b.Width);

                avgR_3_2 = vR_3_2 / (b.Height * b.Width);
                avgG_3_2 = vG_3_2 / (b.Height * b.Width);
                avgB_3_2 = vB_3_2 / (b.Height * b.Width);

                avgR_3_3 = vR_3_3 / (b.Height * b.Width);
                avgG_3_3 = vG_3_3 / (b.Height * b.Width);
                avgB_3_3 = vB_3_3 / (b.Height * b.Width);


                return true;
            }
            catch (Exception exp)
            {
                message = exp.ToString();
                return false;
            }

        }

    }

}
