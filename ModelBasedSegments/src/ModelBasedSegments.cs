/*
 * Finds regions in image files by running four segmenters over them: connection, histogram, color
 * and the color one built as ColorSegmentHSG. ModelBasedSegments is the public entry point. It
 * builds the segmenters from the filters on the EntryPoint80 script and hands each request to a
 * ModelBasedSegmentsLayer. That layer runs the four steps in a fixed order over one file or a list
 * of files. After each file, it merges that segmenter's matches into one shared result set,
 * rResults. The merged set is sorted and stored on script.results_1N, and the same object is
 * returned, so each call replaces the previous result.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


using Peldador.TransApplet80.Helper80;
using Peldador.TransApplet80.EntryPoint80;


using Peldador.TransApplet80.ConnectionSegment;
using Peldador.TransApplet80.SmallSegment80;
using Peldador.TransApplet80.HistogramSegment;
using Peldador.TransApplet80.ColorSegment;
using Peldador.TransApplet80.Results_1N80;


namespace Peldador.TransApplet80.ModelBasedSegments
{
    /// <summary>
    /// Both overloads return the sorted merged matches, or null when any step throws.
    /// </summary>
    public interface I_ModelBasedSegments
    {
        Results_1N getModelSegment(string[] sInput);
        Results_1N getModelSegment(string singleInput);
    }

    /// <summary>
    /// Holds the state shared by the layer classes: the owner, the input list, the merge settings
    /// and the two result sets that the step methods write in turn.
    /// </summary>
    class ModelBasedSegmentsLayerData
    {
        internal ModelBasedSegments owner;
        /// <summary>
        /// Only gates the extra message printed at the start of each step.
        /// </summary>
        internal bool canPrint = false;

        /// <summary>
        /// Read only by the list-based steps, so getSampleSegment(string[]) must set it before they
        /// run.
        /// </summary>
        internal string[] inputImageList;

        /// <summary>
        /// While true, the overlap test in postProcessingROI_1N_1 has no effect and every match up
        /// to the cap is added.
        /// </summary>
        internal bool addAll = true;
        /// <summary>
        /// A match is dropped only when addAll is false and its overlap percentage with an existing
        /// entry is strictly greater than this value.
        /// </summary>
        internal int percentCut = 100;

        internal Overlap ov = new Overlap();

        internal Results_1N rTemp0 = null;

        /// <summary>
        /// rTemp receives the output of one segmenter for one file; rResults collects the accepted
        /// matches of every step and file until sorting.
        /// </summary>
        internal Results_1N rTemp = null;
        internal Results_1N rResults = null;


        public ModelBasedSegmentsLayerData(ModelBasedSegments d)
        {
            owner = d;
        }

        /// <summary>
        /// Both text helpers write through the owner's Helper80, which was built on the RichTextBox
        /// passed to the owner's constructor.
        /// </summary>
        internal void appendText(string s)
        {           
            owner.h80.appendText(s);
        }

        internal void setText(string s)
        {      
            owner.h80.setText(s);
        }

        delegate void setPictureDelegate(Bitmap bTmp);
        /// <summary>
        /// Calls itself again through Invoke when the caller is not on the control's thread, so the
        /// image is set and refreshed on the UI thread.
        /// </summary>
        internal void setPicture(Bitmap bTmp)
        {           

            if (owner.pictureBox4.InvokeRequired)
            {
                setPictureDelegate d = new setPictureDelegate(setPicture);
                owner.pictureBox4.Invoke(d, new object[] { bTmp });
            }
            else
            {
                owner.pictureBox4.Image = bTmp;
                owner.pictureBox4.Refresh();
            }

        }

    }

    /// <summary>
    /// The facade callers use: it owns the UI controls, the helper and the four segmenters that the
    /// layer classes reach through their owner field.
    /// </summary>
    public class ModelBasedSegments : I_ModelBasedSegments
    {
        public EntryPoint80.EntryPoint80 script;
        internal ModelBasedSegmentsLayer abmSeg;
        internal Helper80.Helper80 h80;

        internal PictureBox pictureBox4;

        internal ConnectionSegment.ConnectionSegment conSeg;
        internal HistogramSegment.HistogramSegment hSeg;
        internal ColorSegment.ColorSegment colorSeg;
        internal ColorSegment.ColorSegmentHSG colorSegHSI;


        /// <summary>
        /// Every segmenter writes to the same RichTextBox and shares the preprocessing, processing
        /// and reduction filters held by the script.
        /// </summary>
        public ModelBasedSegments(RichTextBox dis, PictureBox pictureBox4a, EntryPoint80.EntryPoint80 scripta)
        {

            this.script = scripta;

            h80 = new Helper80.Helper80(dis);


            this.pictureBox4 = pictureBox4a;

          

            conSeg = new ConnectionSegment.ConnectionSegment(dis, script.imageProcessingFilter, script.reductionFilter);
            hSeg = new HistogramSegment.HistogramSegment(dis, script.imagePacket, script.imagePreProcessingFilter, script.imageProcessingFilter, script.reductionFilter);
            // Sets fixed Min and Max values on the histogram segmenter before any call uses it.
            hSeg.Min = 3;
            hSeg.Max = 97;
            colorSeg = new ColorSegment.ColorSegment(dis, script.imagePreProcessingFilter, script.imageProcessingFilter, script.reductionFilter);
            colorSegHSI = new ColorSegment.ColorSegmentHSG(dis, script.imagePreProcessingFilter, script.imageProcessingFilter, script.reductionFilter);
       

            // Created last, because the layer reads owner fields such as h80 and the segmenters
            // when it runs.
            abmSeg = new ModelBasedSegmentsLayer(this);
        }


        /// <summary>
        /// Sends the same percentage to all four segmenters, so their area thresholds stay the
        /// same.
        /// </summary>
        public void setAreaThresholdInPercent(int x)
        {
            conSeg.setAreaThresholdInPercent(x);
            colorSeg.setAreaThresholdInPercent(x);
            colorSegHSI.setAreaThresholdInPercent(x);
            hSeg.setAreaThresholdInPercent(x);
        }


        /// <summary>
        /// Returns script.results_1N rather than a new object, so the caller shares it with later
        /// runs.
        /// </summary>
        public Results_1N getModelSegment(string[] sInput)
        {

            return abmSeg.getSampleSegment(sInput);
        }

        public Results_1N getModelSegment(string singleInput)
        {

            return abmSeg.getSampleSegment(singleInput);
        }

    }

    /// <summary>
    /// Holds the single-file steps and the merge that every step, single-file or list-based, calls
    /// after each segmenter.
    /// </summary>
    class ModelBasedSegmentsLayerLow : ModelBasedSegmentsLayerData
    {
        public ModelBasedSegmentsLayerLow(ModelBasedSegments d)
            : base(d)
        {

        }

        /// <summary>
        /// Like the other single-file steps, this returns false only when an exception is caught. A
        /// file with no match still returns true, because the false result of
        /// postProcessingROI_1N_1 is not checked.
        /// </summary>
        internal bool ConnectionSingle_Step20(string sSource)
        {
            try
            {

                if (canPrint) appendText("First Set of Image processing Filters! \n");

                // Sent through setPicture so the image can be set on the UI thread even when this
                // runs on another thread.
                this.setPicture((Bitmap)Bitmap.FromFile(sSource));

                rTemp = null;
                rTemp = owner.conSeg.getConnectionSegment(sSource);
                postProcessingROI_1N_1(sSource);
            }
            catch (Exception e)
            {
                appendText("1:1 Matching fails:\n" + e.ToString() + "\n");
                return false;
            }
            return true;
        }



        internal bool HistogramSingle_Step21(string sSource)
        {
            try
            {

                if (canPrint) appendText("First Set of Image processing Filters! \n");

                // The displayed image is swapped and the old one disposed. A PictureBox with no
                // image yet makes old null, and the resulting exception ends the step with false.
                Image old = owner.pictureBox4.Image;
                owner.pictureBox4.Image = Image.FromFile(sSource);
                old.Dispose();


                rTemp = null;
                // The Bitmap is disposed as soon as the histogram segmenter returns, so only rTemp
                // holds the result.
                using (Bitmap bHistogram = new Bitmap(sSource))
                    rTemp = owner.hSeg.getHistogramSegment(bHistogram);
                postProcessingROI_1N_1(sSource);

                System.Threading.Thread.Sleep(10);



            }
            catch (Exception e)
            {
                appendText("1:1 Matching fails:\n" + e.ToString() + "\n");
                return false;
            }
            return true;
        }

        internal bool Color_Step22(string sSource)
        {
            try
            {

                if (canPrint) appendText("First Set of Image processing Filters! \n");


                Image old = owner.pictureBox4.Image;
                owner.pictureBox4.Image = Image.FromFile(sSource);
                old.Dispose();


                rTemp = null;
                rTemp = owner.colorSeg.getConnectionSegment(sSource);
                postProcessingROI_1N_1(sSource);

                System.Threading.Thread.Sleep(10);



            }
            catch (Exception e)
            {
                appendText("1:1 Matching fails:\n" + e.ToString() + "\n");
                return false;
            }
            return true;
        }


        internal bool ColorHSI_Step23(string sSource)
        {
            try
            {

                if (canPrint) appendText("First Set of Image processing Filters! \n");



                Image old = owner.pictureBox4.Image;
                owner.pictureBox4.Image = Image.FromFile(sSource);
                old.Dispose();



                rTemp = null;
               // The HSG segmenter takes an extra argument, passed here as 0.
               rTemp = owner.colorSegHSI.getConnectionSegment(sSource,0);
               postProcessingROI_1N_1(sSource);
               System.Threading.Thread.Sleep(10);
            }
            catch (Exception e)
            {
                appendText("1:1 Matching fails:\n" + e.ToString() + "\n");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Merges rTemp into rResults for the file sSource. rResults must already exist, and Step1
        /// and Step1_Single create it. Match 0 is always added. Matches 1 to 19 are then checked
        /// against every entry already in rResults, including entries from earlier files and steps,
        /// and each match that passes is added with the ID, name and folder derived from the path.
        /// </summary>
        protected bool postProcessingROI_1N_1(string sSource)
        {

            // A null or failed rTemp adds nothing and returns false.
            if (rTemp == null)
            {
                appendText("NeuralNet 1:1 Matching fails (GUI)!\n");
                return false;
            }

            if (!rTemp.getStatus())
            {
                appendText("No Match!\n");
                return false;
            }

            String fileName = owner.h80.getFileName(sSource);

            rResults.addImageID(owner.h80.getIDFromFileName(fileName));
            rResults.addImageName(fileName);
            rResults.addImagePath(owner.h80.getDirectory(sSource));
            rResults.addScore(rTemp.getScore(0));
            rResults.addX(rTemp.getX(0)); rResults.addY(rTemp.getY(0));
            rResults.addW(rTemp.getW(0)); rResults.addH(rTemp.getH(0));


            // Starts at 1 because match 0 was added above. With 30 matches, indices 0 to 19 are
            // added, at most 20 per call.
            for (int i = 1; i < rTemp.getNumberOfMatches(); i++)
            {
                if (i >= 20) break; //In case some one has false positive too much

                bool c = true;




                // Example with addAll false and percentCut 50: overlaps of 10 and 60 against two
                // entries give c false, so the match is dropped. With overlaps of 10 and 40, it is
                // kept.
                for (int j = 0; j < rResults.getNumberOfMatches(); j++)
                {
                    int p = ov.getPercentage(rTemp.getX(i), rTemp.getY(i), rTemp.getW(i), rTemp.getH(i),
                        rResults.getX(j), rResults.getY(j), rResults.getW(j), rResults.getH(j));

                    if (p > percentCut)
                    {
                        c = false;
                    }

                    // Resets c on every comparison, so with addAll true a match is kept even after
                    // an earlier overlap cleared c.
                    if (addAll)
                    {
                        c = true;
                    }
                }



                if (c)
                {

                    rResults.addImageID(owner.h80.getIDFromFileName(fileName));
                    rResults.addImageName(fileName);
                    rResults.addImagePath(owner.h80.getDirectory(sSource));
                    rResults.addScore(rTemp.getScore(i));
                    rResults.addX(rTemp.getX(i)); rResults.addY(rTemp.getY(i));
                    rResults.addW(rTemp.getW(i)); rResults.addH(rTemp.getH(i));
                }
                
               
            }
            return true;
        }
    }


    /// <summary>
    /// Top layer: it stores the input, runs the four steps in order and publishes the sorted result
    /// on the script.
    /// </summary>
    class ModelBasedSegmentsLayer : ModelBasedSegmentsLayerLow
    {
        public ModelBasedSegmentsLayer(ModelBasedSegments d)
            : base(d)
        {

        }

        /// <summary>
        /// Returns null when start fails. Otherwise it returns the shared script.results_1N that
        /// Step1 has just replaced.
        /// </summary>
        internal Results_1N getSampleSegment(string[] sInput)
        {
            inputImageList = sInput;

            bool r = start();

            if (r == false) return null;

            return owner.script.results_1N;
        }

        /// <summary>
        /// Takes the same path for one file, through startSingle and the single-file step methods.
        /// </summary>
        public Results_1N getSampleSegment(string singleInput)
        {
            bool r = startSingle(singleInput);

            if (r == false) return null;
            return owner.script.results_1N;
        }
        internal bool start()
        {
            bool r = Step1();
            if (r == false)
            {
                appendText("Layer 1 fails\n");
                return false;
            }
            return r;
        }

        /// <summary>
        /// Runs over every file in inputImageList. The order is connection, histogram, color, then
        /// HSG, and the first step that returns false stops the rest. Every step appends to the
        /// same rResults, so all their matches are sorted together.
        /// </summary>
        internal bool Step1()
        {
            try
            {
                // Fresh result sets on every run keep matches from an earlier call from being
                // merged into this one.
                rResults = null;
                rResults = new Results_1N();



                rTemp = new Results_1N();


                bool r = Connection_Step20();
                if (!r) return false;

                r = Histogram_Step21();
                if (!r) return false;

                r = Color_Step22();
                if (!r) return false;

                r = ColorHSI_Step23();
                if (!r) return false;

                // sort returns the object stored on the script. Callers read that object, not
                // rResults.
                owner.script.results_1N = rResults.sort();

                // The match list and count are printed only when the sorted result is not empty.
                if (owner.script.results_1N.getNumberOfMatches() > 0)
                {
                    postProcessingROI_1N_2Layers();
                }
                else
                {
                    appendText("Model Based Segment: No Match!\n");
                }
                return r;

            }
            catch (Exception e)
            {
                appendText(e.ToString());
                return false;
            }

        }


        /// <summary>
        /// For each file, the matching image is shown, the connection segmenter runs and its
        /// matches are merged. An exception on any file stops the loop, so files after it are not
        /// processed.
        /// </summary>
        internal bool Connection_Step20()
        {
            int i;
            string sSource;

            try
            {

                if (canPrint) appendText("First Set of Image processing Filters! \n");

                for (i = 0; i < inputImageList.Length; i++)
                {

                    sSource = inputImageList[i];


                    appendText("" + i + ". " + sSource + "\n");
                    Image old = owner.pictureBox4.Image;
                    this.setPicture((Bitmap)Bitmap.FromFile(sSource));
                    // On the first file, the image shown before the step is not disposed. On later
                    // files, the image set on the previous pass is disposed.
                    if (i > 0) old.Dispose();

                    rTemp = null;
                    rTemp = owner.conSeg.getConnectionSegment(sSource);
                    postProcessingROI_1N_1(sSource);
                }

                System.Threading.Thread.Sleep(10);
            }
            catch (Exception e)
            {
                appendText("1:1 Matching fails:\n" + e.ToString() + "\n");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same loop as the connection step. The histogram segmenter gets a Bitmap loaded from the
        /// path rather than the path itself.
        /// </summary>
        internal bool Histogram_Step21()
        {
            int i;
            string sSource;

            try
            {
                if (canPrint) appendText("First Set of Image processing Filters! \n");

                for (i = 0; i < inputImageList.Length; i++)
                {

                    sSource = inputImageList[i];


                    appendText("" + i + ". " + sSource + "\n");
                    Image old = owner.pictureBox4.Image;
                    owner.pictureBox4.Image = Image.FromFile(sSource);
                    old.Dispose();


                    rTemp = null;
                    using (Bitmap bHistogram = new Bitmap(sSource))
                        rTemp = owner.hSeg.getHistogramSegment(bHistogram);
                    postProcessingROI_1N_1(sSource);
                }



                System.Threading.Thread.Sleep(10);
            }
            catch (Exception e)
            {
                appendText("1:1 Matching fails:\n" + e.ToString() + "\n");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same loop, using the color segmenter, which takes the file path.
        /// </summary>
        internal bool Color_Step22()
        {
            int i;
            string sSource;

            try
            {
                if (canPrint) appendText("First Set of Image processing Filters! \n");

                for (i = 0; i < inputImageList.Length; i++)
                {

                    sSource = inputImageList[i];


                    appendText("" + i + ". " + sSource + "\n");
                    Image old = owner.pictureBox4.Image;
                    owner.pictureBox4.Image = Image.FromFile(sSource);
                    old.Dispose();


                    rTemp = null;
                    rTemp = owner.colorSeg.getConnectionSegment(sSource);
                    postProcessingROI_1N_1(sSource);

                }

                System.Threading.Thread.Sleep(10);
            }
            catch (Exception e)
            {
                appendText("1:1 Matching fails:\n" + e.ToString() + "\n");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Last list-based step. It uses the HSG segmenter with its extra argument set to 0.
        /// </summary>
        internal bool ColorHSI_Step23()
        {
            int i;
            string sSource;

            try
            {
                if (canPrint) appendText("First Set of Image processing Filters! \n");

                for (i = 0; i < inputImageList.Length; i++)
                {

                    sSource = inputImageList[i];


                    appendText("" + i + ". " + sSource + "\n");
                    Image old = owner.pictureBox4.Image;
                    owner.pictureBox4.Image = Image.FromFile(sSource);
                    old.Dispose();



                    rTemp = null;
                    rTemp = owner.colorSegHSI.getConnectionSegment(sSource,0);
                    postProcessingROI_1N_1(sSource);
                   
                }

                System.Threading.Thread.Sleep(10);
            }
            catch (Exception e)
            {
                appendText("1:1 Matching fails:\n" + e.ToString() + "\n");
                return false;
            }
            return true;
        }



        protected bool postProcessingROI_1N_2()
        {
            return false;
        }

        /// <summary>
        /// Logs the failure and passes false up, so getSampleSegment(string) returns null.
        /// </summary>
        internal bool startSingle(string singleInput)
        {
            bool r = Step1_Single(singleInput);
            if (r == false)
            {
                appendText("Layer 1 fails\n");
                return false;
            }
            return r;
        }

        /// <summary>
        /// Same order and stop-on-false rule as Step1 for one file. Nothing is printed afterwards,
        /// even when the sorted result is empty.
        /// </summary>
        internal bool Step1_Single(string singleInput)
        {
            try
            {
                rResults = null;
                rResults = new Results_1N();

                rTemp = new Results_1N();

                bool r = ConnectionSingle_Step20(singleInput);
                if (!r) return false;

                r = HistogramSingle_Step21(singleInput);
                if (!r) return false;

                r = Color_Step22(singleInput);
                if (!r) return false;

                r = ColorHSI_Step23(singleInput);
                if (!r) return false;

                owner.script.results_1N = rResults.sort();
                return r;

            }
            catch (Exception e)
            {
                appendText(e.ToString());
                return false;
            }

        }


        /// <summary>
        /// Prints the whole sorted result as text, then its match count, and always returns true.
        /// </summary>
        protected bool postProcessingROI_1N_2Layers()
        {
            appendText(owner.script.results_1N.toStringNN() + "\n");
            appendText("" + owner.script.results_1N.getNumberOfMatches() + " matches!\n");

            return true;
        }


    }

}
