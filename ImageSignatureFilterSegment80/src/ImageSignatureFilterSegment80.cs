/*
 * Runs image segmentation followed by a second processing step, offered to a WinForms host through
 * ImageSignatureFilterSegment80. That class keeps the output RichTextBox, a PictureBox and the
 * EntryPoint80 script, and forwards its calls to an ImageSignatureFilterSegmentLayer built on
 * itself. The layer runs phase 1 with model-based or sample-based segmentation and, only when that
 * succeeds, runs the tagging or image step its method names; each step reports success as a bool.
 * ABMBasedSegmentN does the sample-based phase for several sources: it checks its inputs, segments
 * them against one sample image, then moves the results through the layer's post-processing into a
 * fresh results_1N on the script.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;

using Peldador.TransApplet80.ModelBasedSegments;
using Peldador.TransApplet80.SampleSegments;
using Peldador.TransApplet80.ImageSignature80;
using Peldador.TransApplet80.EntryPoint80;
using Peldador.TransApplet80.Results_1N80;
using Peldador.TransApplet80.ImagePreProcessing80;
using Peldador.TransApplet80.Helper80;
using System.Security.Permissions;
using Peldador.TransApplet80.ImageSignatureFilter80;

namespace Peldador.TransApplet80.ImageSignatureFilterSegment80
{
    /// <summary>
    /// Holds the controls and script the layer reads back, and returns the layer's bool unchanged
    /// from each forwarded call.
    /// </summary>
    public class ImageSignatureFilterSegment80
    {
        /// <summary>
        /// d receives progress and error text; pictureBox1 is handed on to segmentation helpers
        /// such as ABMBasedSegmentN.
        /// </summary>
        internal RichTextBox d; internal PictureBox pictureBox1;
        internal ImageSignatureFilter imgSigFilter;
        internal EntryPoint80.EntryPoint80 script;
        internal ImageSignatureFilterSegmentLayer imgFlayer;
        internal Helper80.Helper80 h80;
        /// <summary>
        /// Creates its own PictureBox. script must be non-null because signatureFilter is read from
        /// it. Every field is set before the layer is built and initialised, since the layer is
        /// given this object and code such as ABMBasedSegmentN reads d and pictureBox1 back through
        /// it.
        /// </summary>
        public ImageSignatureFilterSegment80(RichTextBox d1, EntryPoint80.EntryPoint80 script1  )
        {
            script = script1;
            d = d1;
            pictureBox1 = new PictureBox();
            imgSigFilter = script.signatureFilter;
            h80 = new Helper80.Helper80(d);
            imgFlayer = new ImageSignatureFilterSegmentLayer(this);
            imgFlayer.init(this);
        }
        /// <summary>
        /// Same setup order as the other constructor, but keeps the caller's PictureBox instead of
        /// creating one.
        /// </summary>
        public ImageSignatureFilterSegment80(RichTextBox d1, PictureBox p1,  EntryPoint80.EntryPoint80 script1 )
        {
            script = script1;
            d = d1; pictureBox1 = p1;
            imgSigFilter = script.signatureFilter;
            h80 = new Helper80.Helper80(d);
            imgFlayer = new ImageSignatureFilterSegmentLayer(this);
            imgFlayer.init(this);
        }
        public bool getSegmentLibrary_Modelbased(String imageAbsolutePath, String fileName)
        {
            return imgFlayer.getSegmentLibrary_Modelbased(imageAbsolutePath, fileName);
        }

        public bool getSegmentLibrary_Samplebased(String imageAbsolutePath, String sampleImageAbsolutePath, String fileName)
        {
            return imgFlayer.getSegmentLibrary_Samplebased(imageAbsolutePath, sampleImageAbsolutePath, fileName);
        }

        /// <summary>
        ///  The {ID, (x, y, w, h)} is one piece of rectangle.
        /// </summary>
        bool getSegmentLibrary(String[] imageAbsolutePath, String[] IDs, String[] xs, String[] ys, String[] ws, String[] hs, String fileName, int theIndex)
        {
            return imgFlayer.getSegmentLibrary(imageAbsolutePath, IDs, xs, ys, ws, hs, fileName, theIndex);
           
        }

        bool getSegmentLibrary(String[] imageAbsolutePath, String[] IDs, String[] xs, String[] ys, String[] ws, String[] hs, String fileName)
        {
            return imgFlayer.getSegmentLibrary(imageAbsolutePath, IDs, xs, ys, ws, hs, fileName);
        }

        /// <summary>
        /// For several paths the layer segments them all with fileName and then uses the one-to-N
        /// tagging step.
        /// </summary>
        public bool getSegmentLibrary_Modelbased( String[] imageAbsolutePath, String fileName)
		{
            return imgFlayer.getSegmentLibrary_Modelbased(imageAbsolutePath, fileName);
        }

        public bool getSegmentLibrary_Samplebased(String[] imageAbsolutePath, String sampleImageAbsolutePath,  String fileName)
        {
            return imgFlayer.getSegmentLibrary_Samplebased(imageAbsolutePath, sampleImageAbsolutePath, fileName);
		}

        /// <summary>
        /// These share phase 1 with the segment-library calls but follow it with the image step
        /// instead of tagging.
        /// </summary>
        public bool getImageFiles_Modelbased(String imageAbsolutePath, String fileName)
        {
            return imgFlayer.getImageFiles_Modelbased(imageAbsolutePath, fileName);
        }
        public bool getImageFiles_Samplebased(String imageAbsolutePath, String sampleImageAbsolutePath, String fileName)
        {
            return imgFlayer.getImageFiles_Samplebased(imageAbsolutePath, sampleImageAbsolutePath, fileName);
        }
        public bool getImageFiles_Modelbased( String[] imageAbsolutePath,  String fileName)
		 {
            return imgFlayer.getImageFiles_Modelbased(imageAbsolutePath,fileName);
		}
		
		public bool getImageFiles_Samplebased(String[] imageAbsolutePath, String sampleImageAbsolutePath, String fileName)
		{
            return imgFlayer.getImageFiles_Samplebased(imageAbsolutePath, sampleImageAbsolutePath, fileName);
		}

    }

    /// <summary>
    /// Declares the single- and multi-image overloads of the model-based and sample-based
    /// segment-library calls, matching the signatures of the public methods above.
    /// </summary>
    interface I_ImageSignatureFilterSegment80
    {
        bool getSegmentLibrary_Modelbased(String imageAbsolutePath, String fileName);
        bool getSegmentLibrary_Modelbased(String[] imageAbsolutePath, String fileName);
        bool getSegmentLibrary_Samplebased(String imageAbsolutePath, String sampleImageAbsolutePath, String fileName);
        bool getSegmentLibrary_Samplebased(String[] imageAbsolutePath, String sampleImageAbsolutePath, String fileName);
    }


    /// <summary>
    /// Each public method runs two steps in order and stops at the first failure: phase 1
    /// segmentation, then a step keyed by fileName. The segmenters and step methods it calls are
    /// inherited from ImageSignatureFilterSegmentLayerLow.
    /// </summary>
    class ImageSignatureFilterSegmentLayer : ImageSignatureFilterSegmentLayerLow
    {
        internal ImageSignatureFilterSegmentLayer(ImageSignatureFilterSegment80 a1) : base(a1) { }
        
        /// <summary>
        /// If phase 1 fails, its false is returned and tagging is skipped.
        /// </summary>
        public bool getSegmentLibrary_Modelbased(String imageAbsolutePath, String fileName)
        {
            bool sg = modelbasedSeg.startSingle_AsPhase1(imageAbsolutePath);
            if (!sg)
                return sg;
            sg=Tagging_1_to_1_Layer2_start(fileName); 
            return sg;
        }
		
		/// <summary>
		/// Here start_AsPhase1 also takes fileName, and tagging uses the one-to-N step to match the
		/// multi-image segmentation.
		/// </summary>
		public bool getSegmentLibrary_Modelbased(String[] imageAbsolutePath, String fileName)
        {
            bool sg = modelbasedSeg.start_AsPhase1(imageAbsolutePath, fileName);
            if (!sg)
                return sg;
           sg= Tagging_1_to_N_Layer2_start(fileName);
           return sg;
		}

        public bool getSegmentLibrary(String[] imageAbsolutePath, String[] IDs, String[] xs, String[] ys, String[] ws, String[] hs, String fileName, int theIndex)
        {
            return true;
        }

        public bool getSegmentLibrary(String[] imageAbsolutePath, String[] IDs, String[] xs, String[] ys, String[] ws, String[] hs, String fileName)
        {
            return true;
        }

        public bool getSegmentLibrary_Samplebased(String imageAbsolutePath, String sampleImageAbsolutePath, String fileName)
        {
            bool sg = abmSeg.start_As_Phase1(imageAbsolutePath, sampleImageAbsolutePath);
            if (!sg)
                return sg;
            sg = Tagging_1_to_1_Layer2_start( fileName); 
            return sg;
        }

        /// <summary>
        /// abmSegN segments every source against the one sample, then the one-to-N tagging step
        /// runs.
        /// </summary>
        public bool getSegmentLibrary_Samplebased(String[] imageAbsolutePath, String sampleImageAbsolutePath, String fileName)
        {
            bool sg = abmSegN.start_As_Phase1(imageAbsolutePath, sampleImageAbsolutePath);
            if (!sg)
                return sg;
            sg = Tagging_1_to_N_Layer2_start(fileName);
            return sg; 
        }

        public bool getImageFiles_Modelbased(String imageAbsolutePath, String fileName)
        {
            bool sg = modelbasedSeg.startSingle_AsPhase1(imageAbsolutePath);
            if (!sg)
                return sg;
            sg = Image_1_to_1_Layer2_start( fileName);
            return sg;
        }
        public bool getImageFiles_Samplebased(String imageAbsolutePath, String sampleImageAbsolutePath, String fileName)
        {
            bool sg = abmSeg.start_As_Phase1(imageAbsolutePath, sampleImageAbsolutePath);
            if (!sg)
                return sg;
            sg = Image_1_to_1_Layer2_start(fileName);
            return sg;
        }
        /// <summary>
        /// Multi-image image output still ends with Image_1_to_1_Layer2_start, unlike the
        /// segment-library overloads, which switch to the one-to-N step.
        /// </summary>
        public bool getImageFiles_Modelbased(String[] imageAbsolutePath, String fileName)
        {
            bool sg = modelbasedSeg.start_AsPhase1(imageAbsolutePath, fileName);
            if (!sg)
                return sg;
            sg = Image_1_to_1_Layer2_start( fileName);
            return sg;
		}
		
		public bool getImageFiles_Samplebased(String[] imageAbsolutePath, String sampleImageAbsolutePath, String fileName)
        {
            bool sg = abmSegN.start_As_Phase1(imageAbsolutePath, sampleImageAbsolutePath);
            if (!sg)
                return sg;
            sg = Image_1_to_1_Layer2_start(fileName);
            return sg;
		}
    }
    /// <summary>
    /// Reports progress through the layer's appendText and leaves its output on the layer and the
    /// layer's script.
    /// </summary>
    class ABMBasedSegmentN
    {
        /// <summary>
        /// Built once per instance from the owning segment's RichTextBox and PictureBox and the
        /// layer's script.
        /// </summary>
        SampleSegments.SampleSegments abmSeg;
        internal ImageSignatureFilterSegmentLayer f;
        public ABMBasedSegmentN(ImageSignatureFilterSegmentLayer f1)
        {
            f = f1;
            abmSeg = new SampleSegments.SampleSegments(f1.a.d, f1.a.pictureBox1, f1.script);
        }
        /// <summary>
        /// Wraps one path in a one-element array, e.g. a single source s becomes { s } for the
        /// array overload.
        /// </summary>
        public bool start_As_Phase1(String sSource, String sKey)
        {
            return start_As_Phase1(new String[] { sSource }, sKey);
        }
        public bool start_As_Phase1(String[] sSource, String sKey)
       {
            // Checks run in this order and the first failure returns false with a message;
            // File.Exists is false for a null or empty sKey, so that case also stops here.
            if (!File.Exists(sKey))
            {
                f.appendText("Enter Tagging Keys!\n");
                return false;
            }
            if (sSource==null)
            {
                f.appendText("Enter Source Keys!\n"); 
                return false;
            }
            if (sSource.Length==0)
            {
                f.appendText("Enter Source Keys!\n");
                return false;
            }
            // Only the first source path is checked for existence; later entries go to
            // getSampleSegment as given.
            if (!File.Exists( sSource[0] ))
            {
                f.appendText("Enter Source Images!\n"); 
                return false;
            }


            try
            {
                //Phase 1 - Do Segmentations
                f.appendText("Start!\n");                                
                // The sample bitmap is disposed as soon as getSampleSegment returns, so the
                // segmenter must not hold on to it; its result replaces script.results_1N.
                using (Bitmap sample = (Bitmap)Image.FromFile(sKey))
                    f.script.results_1N = abmSeg.getSampleSegment(sSource, sample);

                f.appendText("Step 1 End!\n");

                // A null result ends with false. Otherwise phase 2 copies the results into the
                // post-processor's rTemp, keeps that rTemp on the layer and gives the script an
                // empty Results_1N before phase 3 runs from rTemp; phase 3's bool is the method's
                // result.
                if (f.script.results_1N == null)
                    return false;
                
                //Phase 2 - Filter
                bool bl = f.postP.Segment_From_Results_to_rTemp(); if (!bl) return false; f.rTemp = f.postP.rTemp; f.script.results_1N = null; f.script.results_1N = new Results_1N80.Results_1N();
                //Phase 3 - generate Results
                return f.postP.Segment1N_NoGenerateTwoFiles_From_rTemp_to_Results();
            }
            catch (Exception ep)
            {
                // Any exception from loading the sample or from the phases is written in full
                // through appendText and reported as false, so callers see only the bool.
                f.appendText(ep.ToString() + "\n");
                return false;
            }
        }
    }
}
