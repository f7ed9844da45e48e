/*
 * Finds one bounding box around the foreground of an image. The image is scaled to 100 by 100 and
 * reduced by rd70. The reduced cells are copied into all three channels, normalised and stripped
 * of their background value. The nonzero cells left are counted per column and per row. The
 * columns and rows where the running count first reaches Min and Max percent of all foreground
 * cells bound the box. The box is scaled back to the input's size and returned as a single match,
 * unless its share of the image falls under areaThreshold.
 */
using System.Drawing;
using System.Windows.Forms;

using Peldador.TransApplet80.ColorSegment;
using Peldador.TransApplet80.Results_1N80;

namespace Peldador.TransApplet80.HistogramSegment {
    /// <summary>
    /// Finds one box around the foreground of an image: the gray levels without the background,
    /// cut at the Min and Max percents of their column and row histograms.
    /// </summary>
    public class HistogramSegment {
        public int Min = 0;
        public int Max = 100;
        internal int areaThreshold = 1;

        internal ImagePreProcessing80.ImagePreProcessing80 ipp80;
        internal ImageProcessing80.ImageProcessing80 ip70;
        internal ReductionFilter80.ReductionFilter80 rd70;

        public HistogramSegment( RichTextBox dis, ImagePacket80.ImagePacket80 packet,
                ImagePreProcessing80.ImagePreProcessing80 ippa, ImageProcessing80.ImageProcessing80 ip70a,
                ReductionFilter80.ReductionFilter80 rd70a ) {
            ipp80 = ippa;
            // Set on the object passed in, so every other holder of this ImagePreProcessing80 also
            // gets 100 by 100 images.
            ipp80.setFixedPixelSizeW(100);
            ipp80.setFixedPixelSizeH(100);
            ip70 = ip70a;
            rd70 = rd70a;
        }

        /// <summary>
        /// Values outside 0 to 100 are ignored and the previous threshold is kept.
        /// </summary>
        public void setAreaThresholdInPercent( int x ) {
            if( x >= 0 && x <= 100 ) {
                areaThreshold = x;
            }
        }

        public Results_1N getHistogramSegment( Bitmap b ) {
            Results_1N r = new Results_1N();
            Bitmap b24 = ip70.checkBitmap(b);
            rd70.setImage(ipp80.getPreProcessingImageColor(b24));
            // A failed reduction returns an empty Results_1N, not null.
            if( !rd70.getReductionFilterStatus() ) {
                return r;
            }
            int w = rd70.getArrayWidth();
            int h = rd70.getArrayHeight();
            ColorPixelArrays cArray = new ColorPixelArrays();
            cArray.redArray = (int[])rd70.getArray().Clone();
            cArray.greenArray = (int[])cArray.redArray.Clone();
            cArray.blueArray = (int[])cArray.redArray.Clone();
            cArray.normalization();
            cArray.getRidOffBackground(cArray.backgroundValue(cArray.redArray), cArray.redArray);

            int[] columns = new int[w];
            int[] rows = new int[h];
            int total = 0;
            for( int j = 0; j < h; j++ ) {
                for( int i = 0; i < w; i++ ) {
                    if( cArray.redArray[i+w*j] != 0 ) {
                        columns[i]++;
                        rows[j]++;
                        total++;
                    }
                }
            }
            // No foreground cell gives an empty result.
            if( total == 0 ) {
                return r;
            }
            // Indexes in the reduced grid map back to input pixels, and Max's index gets +1 so the
            // box covers that whole column. Example: w 20, an input 400 wide, and indexes 3 and 15
            // give x 60 and x2 320.
            int x = percentIndex(columns, total, Min) * b.Width / w;
            int x2 = (percentIndex(columns, total, Max)+1) * b.Width / w;
            int y = percentIndex(rows, total, Min) * b.Height / h;
            int y2 = (percentIndex(rows, total, Max)+1) * b.Height / h;
            long boxArea = (long)(x2-x)*(y2-y);
            long imageArea = (long)b.Width*b.Height;
            // The score is the box area in tenths of a percent: 260 by 200 in 400 by 300 gives
            // 52000*1000/120000 = 433.
            if( boxArea*100/imageArea < areaThreshold ) {
                return r;
            }
            r.addImageID("");
            r.addImageName("");
            r.addImagePath("");
            r.addX(""+x);
            r.addY(""+y);
            r.addW(""+(x2-x));
            r.addH(""+(y2-y));
            r.addR(""+0);
            r.addScore(""+(boxArea*1000/imageArea));
            return r;
        }

        // The first index where the running count reaches the percent of the total.
        private int percentIndex( int[] histogram, int total, int percent ) {
            int count = 0;
            for( int i = 0; i < histogram.Length; i++ ) {
                count += histogram[i];
                // count > 0 stops percent 0 from picking a leading empty entry. So Min 0 gives the
                // first nonzero entry, and Max 100 gives the last, where count reaches total.
                // Example: {0, 2, 3, 5}, total 10, percent 50: index 1 has 200 < 500, index 2 has
                // 500 >= 500.
                if( count*100 >= total*percent && count > 0 ) {
                    return i;
                }
            }
            // Reached only when percent is above 100.
            return histogram.Length-1;
        }
    }
}
