/*
 * Runs model-based segmentation for one source image or a list, then the layer's post-processing.
 * After check confirms that sources are given and the first one exists, start runs the
 * segmentation as phase 1. It stores the result in the layer's script.results_1N and has postP
 * filter it into rTemp. It then resets results_1N and returns what phase 3 reports.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Peldador.TransApplet80.Results_1N80;

namespace Peldador.TransApplet80.ImageSignatureFilterSegment80
{
    /// <summary>
    /// Model-based segmentation of one image or a batch, in the three phases of ABMBasedSegmentN.
    /// </summary>
    class ModelBasedSegmentN
    {
        ModelBasedSegments.ModelBasedSegments modelSeg;
        internal ImageSignatureFilterSegmentLayer f;
        public ModelBasedSegmentN(ImageSignatureFilterSegmentLayer f1, RichTextBox d, PictureBox p)
        {
            f = f1;
            modelSeg = new ModelBasedSegments.ModelBasedSegments(d, p, f1.script);
        }

        public bool startSingle_AsPhase1(String sSource)
        {
            if (!check(new String[] { sSource }))
                return false;
            return start("", () => modelSeg.getModelSegment(sSource));
        }

        public bool start_AsPhase1(String[] sSource, String fileName)
        {
            if (!check(sSource))
                return false;
            return start(fileName, () => modelSeg.getModelSegment(sSource));
        }

        /// <summary>
        /// Only the first path is tested for existence; the others reach the segmenter unchecked.
        /// </summary>
        bool check(String[] sSource)
        {
            if (sSource == null || sSource.Length == 0)
            {
                f.appendText("Enter Source Keys!\n");
                return false;
            }
            if (!File.Exists(sSource[0]))
            {
                f.appendText("Enter Source Images!\n");
                return false;
            }
            return true;
        }

        /// <summary>
        /// segment is passed as a delegate so it runs inside the try, where its exceptions are
        /// reported and turned into false. fileName is used only in the start message.
        /// </summary>
        bool start(String fileName, Func<Results_1N> segment)
        {
            try
            {
                //Phase 1 - Do Segmentations
                f.appendText("Start! " + fileName + "\n");
                f.script.results_1N = segment();
                f.appendText("Step 1 End!\n");
                // A null result ends the run before post-processing. Otherwise phase 2's rTemp is
                // copied to the layer before results_1N is replaced by an empty Results_1N, so
                // phase 3 starts from rTemp alone.
                if (f.script.results_1N == null)
                    return false;
                //Phase 2 - Filter
                bool bl = f.postP.Segment_From_Results_to_rTemp(); if (!bl) return false; f.rTemp = f.postP.rTemp; f.script.results_1N = new Results_1N();
                //Phase 3 - generate Results
                return f.postP.Segment1N_NoGenerateTwoFiles_From_rTemp_to_Results();
            }
            catch (Exception ep)
            {
                f.appendText(ep.ToString() + "\n");
                return false;
            }
        }
    }
}
