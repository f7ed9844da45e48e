/*
 * Holds one image's per-pixel channel arrays and the operations that turn them into quantized
 * levels for segmentation. The caller fills redArray, greenArray and blueArray, calls
 * fill_HueASaturationLightness to derive hue, saturation and lightness, may swap those into the
 * three channel slots, then runs normalization, backgroundValue and getRidOffBackground on each
 * channel, after which colorConnected compares pixels. Every operation first runs check, so all
 * three channel arrays must be non-null and equally long. Failures return false, 0 or -1 and leave
 * a text in message, which getMessage reads back.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Peldador.TransApplet80.ImageProcessing80;
using Peldador.TransApplet80.ColorSegment;


namespace Peldador.TransApplet80.ColorSegment {
    class ColorPixelArrays {
        /// <summary>
        /// Histogram size in backgroundValue: bins 0 to 8, so a level can index it directly.
        /// </summary>
        private int NumberOfLevel = 9;
        /// <summary>
        /// Largest per-channel level difference that colorConnected still treats as the same color.
        /// </summary>
        private int matchRange = 1;
        /// <summary>
        /// Width of one level: 256 / 32 gives the eight levels that normalization produces.
        /// </summary>
        static int eachColorIs = 32;
        private string message;
        internal int[] redArray;
        internal int[] greenArray;
        internal int[] blueArray;
        internal int[] hueArray;
        internal int[] saturationArray;
        internal int[] lightnessArray;
        /**
         * Since image array may not be in a perfect 2^n, new_w and new_h 
         * give the width and height of the image array.
         */
        internal int new_w;
        internal int new_h;

        /// <summary>
        /// Structural check shared by every method here; a false result leaves the specific reason
        /// in message.
        /// </summary>
        internal bool check() {
            if( redArray == null ) {
                setMessage("red Array == null!");
                return false;
            }
            if( greenArray == null ) {
                setMessage("green Array == null!");
                return false;
            }
            if( blueArray == null ) {
                setMessage("blue Array == null!");
                return false;
            }
            int n = redArray.Length;
            if( greenArray.Length != n ) {
                setMessage("red != green");
                return false;
            }
            if( blueArray.Length != n ) {
                setMessage("red != blue");
                return false;
            }
            return true;
        }

        /**
         * Turn [0..255] into [1,...,8]
         */
        internal bool normalization() {
            bool b = check();
            if( !b ) {
                setMessage("Input error!");
                return false;
            }
            try {
                // Integer division buckets 32 values per level: 0..31 -> 1, 32..63 -> 2, 255 -> 1
                // + 7 = 8. Inputs of 256 or more exceed 8 and are clamped below, so 300 gives 1 +
                // 9 = 10 and ends as 8. The arrays are rewritten in place, so every other
                // reference to them sees the levels too.
                for( int x = 0; x < redArray.Length; x++ ) {
                    redArray[x]   = 1 + redArray[x]/eachColorIs;
                    greenArray[x] = 1 + greenArray[x]/eachColorIs;
                    blueArray[x]  = 1 + blueArray[x]/eachColorIs;
                    if( redArray[x] > 8 ) {
                        redArray[x] = 8;
                    }
                    if( greenArray[x] > 8 ) {
                        greenArray[x] = 8;
                    }
                    if( blueArray[x] > 8 ) {
                        blueArray[x] = 8;
                    }
                }
            }
            catch( Exception e ) {
                setMessage(e.ToString());
                return false;
            }
            return true;
        }
        // Returns the most frequent level (1 to 8) in the array, -1 on error.
        internal int backgroundValue(int[] aArray) {
            bool b = check();
            if( !b ) {
                setMessage("Input error!");
                return -1;
            }
            try {
                // Bin 0 counts zeroed values and is left out of the maximum below.
                int[] valueArray = new int[NumberOfLevel];
                valueArray[0] = 0;
                valueArray[1] = 0;
                valueArray[2] = 0;
                valueArray[3] = 0;
                valueArray[4] = 0;
                valueArray[5] = 0;
                valueArray[6] = 0;
                valueArray[7] = 0;
                valueArray[8] = 0;
                // The length comes from redArray, so aArray must be at least that long; a negative
                // value throws, is caught and yields -1.
                for( int x = 0; x < redArray.Length; x++ ) {
                    int y = aArray[x];
                    if( y > 8 ) {
                        valueArray[8]++;
                    }
                    else {
                        valueArray[y]++;
                    }
                }
                // The scan starts at bin 1 and replaces only on a strictly larger count, so ties
                // go to the lower level and an array with no value in 1..8 returns 1. Example:
                // levels 3,3,5,3,8 give bin 3 a count of 3 and the result 3.
                int Max = valueArray[1];
                int newX = 1;
                for( int x = 1; x < valueArray.Length; x++ ) {
                    if( Max < valueArray[x] ) {
                        Max = valueArray[x];
                        newX = x;
                    }
                }
                if( newX < 1 ) {
                    return -1;
                }
                if( newX >= valueArray.Length ) {
                    return -1;
                }
                return newX;
            }
            catch( Exception e ) {
                setMessage(e.ToString());
                return -1;
            }
        }
        // Sets every value within one level of the background to 0.
        internal bool getRidOffBackground( int backGroundValue, int[] aArray ) {
            bool b = check();
            if( !b ) {
                setMessage("Input error!");
                return false;
            }

            // The zeroed band is [backGroundValue-1, backGroundValue+1] with the low end raised to
            // 1 so existing zeros are untouched. Example: 1 clears levels 1 and 2, 5 clears 4 to
            // 6, and -1 gives the empty band [1, 0], so nothing changes.
            int startX = backGroundValue-1;
            if( startX < 1 ) {
                startX = 1;
            }
            int endX = backGroundValue+1;
            if( startX >= NumberOfLevel-1 ) {
                startX = NumberOfLevel-1;
            }
            try {
                for( int x = 0; x < aArray.Length; x++ ) {
                    // Zero marks background; setBinaryArray later treats a pixel as foreground
                    // while any of its channels is still nonzero.
                    if( aArray[x] >= startX && aArray[x] <= endX ) {
                        aArray[x] = 0;
                    }
                }
            }
            catch( Exception e ) {
                setMessage(e.ToString());
                return false;
            }
            return true;
        }
        /**
         * Both located inside the [1..8] range.
         * 1 = connected, 0 = not connected
         * @return
         */
        internal int colorConnected( int indexA, int indexB ) {
            bool b = check();
            if( !b ) {
                setMessage("Input error!");
                return 0;
            }

            // An index outside the arrays counts as not connected rather than throwing.
            if( indexA < 0 ) {
                return 0;
            }
            if( indexA >= redArray.Length ) {
                return 0;
            }
            if( indexB < 0 ) {
                return 0;
            }
            if( indexB >= redArray.Length ) {
                return 0;
            }
            try {
                // All three channels must lie within matchRange; with levels and matchRange 1,
                // levels 4 and 5 match but 4 and 6 do not. An index compared with itself always
                // matches.
                int a = Math.Abs(redArray[indexA] - redArray[indexB]);
                if( a > matchRange ) {
                    return 0;
                }
                a = Math.Abs(greenArray[indexA] - greenArray[indexB]);
                if( a > matchRange ) {
                    return 0;
                }
                a = Math.Abs(blueArray[indexA] - blueArray[indexB]);
                if( a > matchRange ) {
                    return 0;
                }
            }
            catch( Exception e ) {
                setMessage(e.ToString());
                return 0;
            }
            return 1;
        }
        // HSG
        internal bool fill_HueASaturationLightness() {
            // Here the text set by check is kept, whereas the other methods overwrite it with
            // "Input error!".
            bool a = check();
            if( !a ) {
                return false;
            }
            try {
                // The three derived arrays are allocated fresh on each call, so earlier references
                // to them keep the old values.
                int size = this.redArray.Length;
                hueArray = new int[size];
                saturationArray = new int[size];
                lightnessArray = new int[size];
                for( int i = 0; i < size; i++ ) {
                    int r = this.redArray[i];
                    int g = this.greenArray[i];
                    int b = this.blueArray[i];
                    // Color.FromArgb throws for a component outside 0..255, which is caught and
                    // reported as false.
                    System.Drawing.Color c = System.Drawing.Color.FromArgb(r, g, b);
                    float h1 = c.GetHue();
                    float s1 = c.GetSaturation();
                    float l1 = c.GetBrightness();

                    // GetHue gives degrees in [0, 360), truncated to int; saturation and
                    // brightness run 0..1 and are scaled to 0..255. Example: pure red 255,0,0
                    // gives hue 0, saturation 255 and lightness 127.
                    hueArray[i] = (int)h1;
                    saturationArray[i] = (int)(255.0f * s1);
                    lightnessArray[i] = (int)(255.0f * l1);
                }
            }
            catch( Exception e ) {
                setMessage(e.ToString());
                return false;
            }
            return true;
        }
        private void test() {
            int r = 127;
            int g = 127;
            int b = 127;
            System.Drawing.Color c = System.Drawing.Color.FromArgb(r, g, b);
            c.GetHue();
            c.GetSaturation();
            c.GetBrightness();
        }
        internal string getMessage() {
            return message;
        }
        /// <summary>
        /// Only the latest text is kept; each failure overwrites the previous one.
        /// </summary>
        private void setMessage( string s ) {
            message = s;
        }
    }
}
