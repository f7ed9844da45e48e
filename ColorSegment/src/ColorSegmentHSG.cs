/*
 * Public entry point that turns an image file into a list of colored regions with boxes in the
 * original image's pixel coordinates. The constructor wires a preprocessor limited to 100 by 100,
 * the caller's image processor and reduction filter, a helper and a ConnectionSegmentLayer that is
 * handed this instance. getConnectionSegment runs the layer's start, which reduces, quantizes and
 * labels the image, and then Segment_From_Count_to_rTemp scales each labeled box back up, filters
 * it by area percentage and stores it in rTemp. The toString methods print statistics from the
 * same layer, so they reflect the most recent start.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Peldador.TransApplet80.ImageProcessing80;

using Peldador.TransApplet80.ReductionFilter80;
using Peldador.TransApplet80.ImagePreProcessing80;
using Peldador.TransApplet80.Helper80;

using Peldador.TransApplet80.Results_1N80;


/**
 * 1) Allow 4 types of "input" -- HSG structures
 *    0 -- Original image
 *    1 -- Hue only, cut into 8 equal size, give 1 to 8, "0" means 
 *         hue array is zero, this is meaningless.
 *    2 -- Saturation only, cut into 8 equal size, give 1 to 8, "0" 
 *         means saturation array is zero, this is meaningless.
 *    3 -- Lightness only, cut into 8 equal size, give 1 to 8, "0" means 
 *         lightness array is zero, this is meaningless.
 */
namespace Peldador.TransApplet80.ColorSegment {
    /// <summary>
    /// Contract for a single lookup from a string key to a Results_1N.
    /// </summary>
    public interface I_ConnectionSegment {
        /*
         * Return Class Results_1N
         */
        Results_1N getConnectionSegment(string b);
    }

    public class ColorSegmentHSG {
        public ImagePreProcessing80.ImagePreProcessing80 ipp80;
        public ImageProcessing80.ImageProcessing80 ip70;
        public ReductionFilter80.ReductionFilter80 rd70;

        /// <summary>
        /// Layer that holds every intermediate array and the final object lists; all results in
        /// this class are read from it.
        /// </summary>
        ConnectionSegmentLayer cl70;

        internal Helper80.Helper80 h80;
        /**
         * Return a Results_1N structure with shape and location coordinates.
         * 
         */
        internal Results_1N rTemp;


        public ColorSegmentHSG( RichTextBox dis, ImagePreProcessing80.ImagePreProcessing80 ippa,
                ImageProcessing80.ImageProcessing80 ip70a, ReductionFilter80.ReductionFilter80 rd70a ) {

            // Builds its own preprocessor writing to dis and caps it at 100 by 100, which bounds
            // the grid the labeling passes work on.
            ipp80 = new ImagePreProcessing80.ImagePreProcessing80(dis);
            /*
             * We don't allow getConnectionSegment to expand image size beyond 100x100
             */
            ipp80.setFixedPixelSizeW(100);
            ipp80.setFixedPixelSizeH(100);
            ip70 = ip70a;
            rd70 = rd70a;
            
            h80 = new Helper80.Helper80(dis);

            cl70 = new ConnectionSegmentLayer(this);
        }
 
        /*
         * Return Class Results_1N
         */
        public Results_1N getConnectionSegment(string sKey, int HSG0_H1_S2_G3) {
            // Either step failing yields null, so null means the run did not finish, while a
            // Results_1N with no entries means it ran but no box passed the area threshold.
            bool b = start(sKey, HSG0_H1_S2_G3);
            if( !b ) {
                return null;
            }
            b = Segment_From_Count_to_rTemp(sKey);
            if( !b ) {
                return null;
            }
            return rTemp;
        }
        /**
         * Set area from 0 to 100 in percentage
         * regardlessly as to the image resolution.
         * @param x
         */
        public void setAreaThresholdInPercent( int x ) {
            // Values outside 0..100 are ignored and the previous threshold stays. The same field
            // is also set by setMinAreaCut with other limits, and Segment_From_Count_to_rTemp
            // compares it with each box's integer area percentage, so 0 keeps every box.
            if( x >= 0 && x <= 100 ) {
                cl70.areaThreshold = x;
            }
        }


        internal bool start(string sInput, int HSG0_H1_S2_G3) {
            // Only existence is checked here; the layer's start opens the file as a Bitmap and
            // reports its own failures by returning false.
            if( !File.Exists(sInput) ) {
                cl70.appendText("Please enter a valid image!\n");
                return false;
            }
            bool b = cl70.start(sInput,HSG0_H1_S2_G3);
            if( !b ) {
                return false;
            }
            return true;
        }


        internal bool Segment_From_Count_to_rTemp(string sKey) {
            // The file name, ID and directory come from the helper and are repeated on every box
            // added for this image.
            string filename = h80.getFileName(sKey);
            string id  = h80.getIDFromFileName(filename);
            string path1 = h80.getDirectory(sKey);

            /*
             * Must get from "input image"
             */
            float ratioW = (float)cl70.originalW/(float)cl70.new_w;
            float ratioH = (float)cl70.originalH/(float)cl70.new_h;
            if( cl70.canPrint ) {
                cl70.appendText("Scaling: a, b, a/b   "+cl70.originalW+" "+cl70.new_w+" "+ratioW+" "+ratioH+"\n");
            }

            // A new result object is made per call, so boxes from a previous image are not carried
            // over.
            rTemp = null;
            rTemp = new Results_1N();
            int nObjects = cl70.getCount();
            for( int i = 0; i < nObjects; i++ ) {
                // Box corners are scaled, then widened by one scaled cell on each side and kept
                // inside the image. Example with ratio 4: internal x 10 to 20 becomes 40 to 80,
                // then 36 to 84, a width of 48.
                int x = (int)(cl70.xStartArrayFinal[i]*ratioW);
                int y = (int)(cl70.yStartArrayFinal[i]*ratioH);
                int x2 = (int)(cl70.xEndArrayFinal[i]*ratioW);
                int y2 = (int)(cl70.yEndArrayFinal[i]*ratioH);
                x = x - (int)(ratioW);
                if( x < 0 ) {
                    x = 0;
                }
                y = y - (int)(ratioH);
                if( y < 0 ) {
                    y = 0;
                }
                x2 = x2 + (int)(ratioW);
                if( x2 > cl70.originalW ) {
                    x2 = cl70.originalW -1;
                }
                y2 = y2 + (int)(ratioH);
                if( y2 > cl70.originalH ) {
                    y2 = cl70.originalH -1;
                }
                int width1 = x2 - x;
                int height1 = y2 - y;
                // The product is formed as long so large images do not overflow int. Example: a 48
                // by 48 box in a 400 by 300 image gives 2304 * 100 / 120000 = 1 percent after
                // integer division, and a score of 2304 * 1000 / 120000 = 19.
                int percent = (int)((long)width1*height1*100/(cl70.originalW * cl70.originalH));
                // Boxes below the percent threshold are dropped; the score recorded below is the
                // same area fraction in thousandths, which keeps one more digit than the percent.
                bool aTemp = (percent >= cl70.areaThreshold);
                if( aTemp ) {
                    rTemp.addImageID(id);
                    rTemp.addImageName(filename);
                    rTemp.addImagePath(path1);
                    rTemp.addX(""+x);
                    rTemp.addY(""+y);
                    rTemp.addW(""+width1);
                    rTemp.addH(""+height1);
                    // R is always recorded as 0.
                    rTemp.addR(""+0);
                     rTemp.addScore(""+ ((long)width1*height1*1000/(cl70.originalW * cl70.originalH)));
                }
            }
            return true;
        }
        /// <summary>
        /// Same output as toString4.
        /// </summary>
        public string toString() {
            return toString4();
        }
        public string toString8() {
            StringBuilder sb = new StringBuilder();
            // Any zero dimension returns an empty string, which keeps the ratios below finite.
            if( cl70.getNormalizedW() == 0 ) {
                return "";
            }
            if( cl70.getNormalizedH() == 0 ) {
                return "";
            }
            if( cl70.originalW == 0 ) {
                return "";
            }
            if( cl70.originalH == 0 ) {
                return "";
            }
            // Areas scale by ratioW * ratioH, coordinates by their own axis ratio and perimeters
            // by the mean linear ratio (W + H) / (w + h). Example: 400 by 300 from 100 by 75 gives
            // 4, 4, area factor 16 and perimeter factor 700 / 175 = 4.
            float ratioW = (float)cl70.originalW/(float)cl70.getNormalizedW();
            float ratioH = (float)cl70.originalH/(float)cl70.getNormalizedH();
            float ratio = (float)(cl70.originalW + cl70.originalH) / (cl70.getNormalizedW() + cl70.getNormalizedH());
            float ratio2 = ratioW * ratioH;


            sb.Append("Count = "+cl70.getCount()+"\n");
            sb.Append("Max Area = "+ (int)(cl70.getMaxArea()*ratioW*ratioH) +"\n");
            sb.Append("Min Area = "+ (int)(cl70.getMinArea()*ratioW*ratioH) + "\n");
            sb.Append("Avg Area = "+ (int)(cl70.getAvgArea()*ratioW*ratioH) + "\n");
            sb.Append("Total Area = "+ (int)(cl70.getTotalArea()*ratioW*ratioH) + "\n");
            // new_w times ratioW reconstructs originalW, up to float rounding.
            sb.Append("x range = [0, "+(int)(cl70.getNormalizedW()*ratioW)+")\n");
            sb.Append("y range = [0, "+(int)(cl70.getNormalizedH()*ratioH)+")\n");
            sb.Append("Connection Threshold (2 to 8) = "+cl70.getMinConnectCut()+"\n");
            sb.Append("Area Threshold = "+(int)(cl70.getMinAreaCut()*ratioW*ratioH)+"\n");

            // Grab results
            sb.Append("Internal (x, y) "+cl70.new_w+" "+cl70.new_h+"\n");

            int nObjects = cl70.getCount();
            int[] area = cl70.getArea();
            int[] xArray = cl70.getX();
            int[] yArray = cl70.getY();
            int[] peri = cl70.getPerimeter();

            sb.Append("ID\tArea\tX\tY\tPerimter\txStart\txEnd\tyStart\tyEnd\n");
            for( int i = 0; i < nObjects; i++ ) {
                // The start and end columns are printed in internal grid units, unscaled, unlike
                // the columns before them.
                sb.Append(""+i+"\t"+(int)(area[i]*ratio2)+"\t"+
                        (int)(xArray[i]*ratioW)+"\t"+
                        (int)(yArray[i]*ratioH)+"\t"+
                        (int)(peri[i]*ratio)+"\t"+
                        cl70.xStartArrayFinal[i]+"\t"+
                        cl70.xEndArrayFinal[i]+"\t"+
                        cl70.yStartArrayFinal[i]+"\t"+
                        cl70.yEndArrayFinal[i]+"\t"+
                        "\n");
            }

            return sb.ToString();
        }
        /// <summary>
        /// Same header as toString8, but each row omits the unscaled box corners.
        /// </summary>
        public string toString4() {
            StringBuilder sb = new StringBuilder();
            if( cl70.getNormalizedW() == 0 ) {
                return "";
            }
            if( cl70.getNormalizedH() == 0 ) {
                return "";
            }
            if( cl70.originalW == 0 ) {
                return "";
            }
            if( cl70.originalH == 0 ) {
                return "";
            }
            float ratioW = (float)cl70.originalW/(float)cl70.getNormalizedW();
            float ratioH = (float)cl70.originalH/(float)cl70.getNormalizedH();
            float ratio = (float)(cl70.originalW + cl70.originalH) / (cl70.getNormalizedW() + cl70.getNormalizedH());
            float ratio2 = ratioW * ratioH;


            sb.Append("Count = "+cl70.getCount()+"\n");
            sb.Append("Max Area = "+ (int)(cl70.getMaxArea()*ratioW*ratioH) +"\n");
            sb.Append("Min Area = "+ (int)(cl70.getMinArea()*ratioW*ratioH) + "\n");
            sb.Append("Avg Area = "+ (int)(cl70.getAvgArea()*ratioW*ratioH) + "\n");
            sb.Append("Total Area = "+ (int)(cl70.getTotalArea()*ratioW*ratioH) + "\n");
            sb.Append("x range = [0, "+(int)(cl70.getNormalizedW()*ratioW)+")\n");
            sb.Append("y range = [0, "+(int)(cl70.getNormalizedH()*ratioH)+")\n");
            sb.Append("Connection Threshold (2 to 8) = "+cl70.getMinConnectCut()+"\n");
            sb.Append("Area Threshold = "+(int)(cl70.getMinAreaCut()*ratioW*ratioH)+"\n");
            sb.Append("Internal (x, y) "+cl70.new_w+" "+cl70.new_h+"\n");

            // Grab results
            int nObjects = cl70.getCount();
            // These are the layer's own arrays, read here only up to getCount entries.
            int[] area = cl70.getArea();
            int[] xArray = cl70.getX();
            int[] yArray = cl70.getY();
            int[] peri = cl70.getPerimeter();

            sb.Append("ID\tArea\tX\tY\tPerimter\n");
            for( int i = 0; i < nObjects; i++ ) {
                sb.Append(""+i+"\t"+(int)(area[i]*ratio2)+"\t"+
                        (int)(xArray[i]*ratioW)+"\t"+
                        (int)(yArray[i]*ratioH)+"\t"+
                        (int)(peri[i]*ratio)+"\n");
            }

            return sb.ToString();
        }
    }
}
