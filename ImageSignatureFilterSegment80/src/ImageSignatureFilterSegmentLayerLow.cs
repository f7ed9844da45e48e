/*
 * Holds the segmenters and post-processing for the segment layer, and writes out the regions
 * stored in script.results_1N. Each region is read by opening its source image from path and name
 * and cropping the box given by its X, Y, W and H strings. The tagging writers save one
 * tab-separated line per region: its key, source, box and 27-value colour signature. The image
 * writer saves each region as a JPEG beside the index file and lists them there. Both build all
 * text in memory and write the index file once, at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

using Peldador.TransApplet80.Results_1N80;

namespace Peldador.TransApplet80.ImageSignatureFilterSegment80
{
    /// <summary>
    /// The parts under ImageSignatureFilterSegmentLayer: the segmenters, the post-processing, and
    /// the second phase that writes the regions of script.results_1N as a segment library or as
    /// image files.
    /// </summary>
    class ImageSignatureFilterSegmentLayerLow
    {
        internal ImageSignatureFilterSegment80 a;
        internal EntryPoint80.EntryPoint80 script;
        internal ModelBasedSegmentN modelbasedSeg;
        internal ABMBasedSegmentN abmSeg;
        internal ABMBasedSegmentN abmSegN;
        internal PostProcessing postP;
        internal Results_1N rTemp;

        internal ImageSignatureFilterSegmentLayerLow(ImageSignatureFilterSegment80 a1)
        {
            a = a1;
            // script is read once here, so a later change to a1.script is not seen.
            script = a1.script;
        }

        /// <summary>
        /// Casts this to ImageSignatureFilterSegmentLayer, so it only works on an instance of that
        /// type. postP and the segmenters stay null until this runs.
        /// </summary>
        internal void init(ImageSignatureFilterSegment80 a1)
        {
            modelbasedSeg = new ModelBasedSegmentN((ImageSignatureFilterSegmentLayer)this, a1.d, a1.pictureBox1);
            abmSeg = new ABMBasedSegmentN((ImageSignatureFilterSegmentLayer)this);
            abmSegN = new ABMBasedSegmentN((ImageSignatureFilterSegmentLayer)this);
            postP = new PostProcessing(this);
        }

        internal void appendText(String s)
        {
            a.h80.appendText(s);
        }

        /// <summary>
        /// Region i of script.results_1N cut from its image.
        /// </summary>
        Bitmap getRegion(int i)
        {
            Results_1N r = script.results_1N;
            // The source is disposed once the crop is drawn into a new bitmap. int.Parse throws on
            // a box field that is not a number, and a box wholly outside the image gives null.
            using (Bitmap b = new Bitmap(Path.Combine(r.getImagePath(i), r.getImageName(i))))
            {
                return new ImageHelper.ImageHelper().getCroppedImagePixels(int.Parse(r.getX(i)), int.Parse(r.getY(i)), int.Parse(r.getW(i)), int.Parse(r.getH(i)), b);
            }
        }

        public bool Tagging_1_to_1_Layer2_start(String fileName)
        {
            // Gives the same output as the 1-to-N writer.
            return Tagging_1_to_N_Layer2_start(fileName);
        }

        public bool Tagging_1_to_N_Layer2_start(String fileName)
        {
            Results_1N r = script.results_1N;
            if (r == null || r.getNumberOfMatches() == 0)
                return false;
            try
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < r.getNumberOfMatches(); i++)
                {
                    sb.Append(r.getKey0(i) + "\t" + r.getImageName(i) + "\t" + r.getImagePath(i) + "\t" + r.getX(i) + "\t" + r.getY(i) + "\t" + r.getW(i) + "\t" + r.getH(i));
                    // A null region makes getSignature throw; the catch reports it and no file is
                    // written.
                    using (Bitmap b = getRegion(i))
                    {
                        foreach (int s in a.imgSigFilter.getSignature(b))
                            sb.Append("\t" + s);
                    }
                    sb.Append("\n");
                }
                return a.h80.saveFile(fileName, sb.ToString());
            }
            catch (Exception ep)
            {
                appendText(ep.ToString() + "\n");
                return false;
            }
        }

        public bool Image_1_to_1_Layer2_start(String fileName)
        {
            Results_1N r = script.results_1N;
            if (r == null || r.getNumberOfMatches() == 0)
                return false;
            try
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < r.getNumberOfMatches(); i++)
                {
                    // Duplicate keys give the same file name, so a later region overwrites an
                    // earlier one.
                    String name = r.getKey0(i) + ".jpg";
                    using (Bitmap b = getRegion(i))
                    {
                        // JPEGs go in fileName's folder, or in the current directory when fileName
                        // has none. They are written as the loop runs, so a failure leaves earlier
                        // ones on disk without an index file.
                        b.Save(Path.Combine(a.h80.getDirectory(fileName), name), ImageFormat.Jpeg);
                    }
                    sb.Append(name + "\t" + Path.Combine(r.getImagePath(i), r.getImageName(i)) + "\t" + r.getX(i) + "\t" + r.getY(i) + "\t" + r.getW(i) + "\t" + r.getH(i) + "\n");
                }
                return a.h80.saveFile(fileName, sb.ToString());
            }
            catch (Exception ep)
            {
                appendText(ep.ToString() + "\n");
                return false;
            }
        }
    }
}
