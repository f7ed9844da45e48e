/*
 * Public face of the labeling layers: it configures thresholds, runs the full pipeline from an
 * image to labeled objects and exposes the results. start with a path opens the file and defers to
 * start with a Bitmap, which converts the format if needed, records the original size,
 * preprocesses and reduces the image, loads the channel arrays into cArray, picks which of hue,
 * saturation and lightness to segment, quantizes each channel to levels 1..8 and zeroes its most
 * common band as background. getAttributes then builds the binary, connection, counting and edge
 * arrays in that order, each step reading the array the previous one wrote. The getters return
 * values and arrays from the last run.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Peldador.TransApplet80.ImageProcessing80;
using Peldador.TransApplet80.ReductionFilter80;
using Peldador.TransApplet80.ImagePreProcessing80;
using Peldador.TransApplet80.Helper80;

using Peldador.TransApplet80.Results_1N80;

/**********************************************
 * ConnectionSegmentLayer Functions 
 * 
 *          !!! "interface" of this package !!!
 * 
 * 1) setMinConnectCut
 * 2) getMinConnectCut
 * 
 * 3) setMinAreaCut
 * 4) getMinAreaCut
 * 
 * 5) start
 * 
 * 6) getCount        Total Object number
 * 7) getMaxArea      Max Area
 * 8) getMinArea      Min Area
 * 9) getAvgArea      Avg Area
 * 10) getTotalArea   Total Area
 * 11) getNormalizedW
 * 12) getNormalizedH
 * 
 * 13) getArea        Array of Area
 * 14) getPerimeter   Array of Perimeter
 * 15) getX           Array of X
 * 16) getY           Array of Y
 */



namespace Peldador.TransApplet80.ColorSegment {
    class ConnectionSegmentLayer :ConnectionSegmentLayerLow {
        public ConnectionSegmentLayer( ColorSegmentHSG d ):base(d) {
        }


        /// <summary>
        /// Values up to 1 become 1 and values above 10000 become 0, which the percent &gt;=
        /// threshold test in Segment_From_Count_to_rTemp passes for every box.
        /// </summary>
        public void setMinAreaCut( int x ) {
            if( x <= 1 ) {
                areaThreshold = 1;
                return;
            }
            if( x > 10000 ) {
                areaThreshold = 0;
                return;
            }
            this.areaThreshold = x;
        }
        public int getMinAreaCut() {
            return areaThreshold;
        }
        /// <summary>
        /// Clamped to 2..9. A foreground pixel's connection count runs from 1, only itself, to 9,
        /// all eight neighbors matching, so 9 keeps only pixels whose whole neighborhood matches
        /// and 2 needs one matching neighbor.
        /// </summary>
        public void setMinConnectCut( int x ) {
            if( x <= 2 ) {
                connectThreshold = 2;
                return;
            }
            if( x >= 9 ) {
                connectThreshold = 9;
                return;
            }
            this.connectThreshold = x;
        }
        public int getMinConnectCut() {
            return connectThreshold;
        }
        /*
         *  0 -- Original image
         *  1 -- Hue only
         *  2 -- Saturation only
         *  3 -- Lightness only
         */
        public bool start(string localPath, int HSG0_H1_S2_G3) {
            // The using block disposes the loaded bitmap once the run ends; the results live in
            // the arrays, not in the image.
            using( Bitmap bp = new Bitmap(localPath) ) {
                return start(bp, HSG0_H1_S2_G3);
            }
        }
        public bool start(Bitmap localImage, int HSG0_H1_S2_G3) {
            if( localImage == null ) {
                return false;
            }
            // Formats other than 24 bits per pixel go through checkBitmap; a null from it ends the
            // run with false.
            if( localImage.PixelFormat != PixelFormat.Format24bppRgb ) {
                localImage = a.ip70.checkBitmap(localImage);
            }
            if( localImage == null ) {
                return false;
            }
            // The original size is taken before preprocessing, since Segment_From_Count_to_rTemp
            // and the reports scale results back to it.
            originalW = localImage.Width;
            originalH = localImage.Height;
            // ipp == ImagePreProcessing
            localImage = a.ipp80.getPreProcessingImageColor(localImage);
            a.rd70.setImage(localImage);
            // A failed reduction stops the run before any array is read.
            if( !a.rd70.getReductionFilterStatus() ) {
                return false;
            }
            bool b;
            int[] colorArray = a.rd70.getArray();
            int arrayWidth = a.rd70.getArrayWidth();
            int arrayHeight = a.rd70.getArrayHeight();
            // setBinaryArray later requires the stored new_w * new_h not to exceed the channel
            // length.
            b = setInputData(colorArray, arrayWidth, arrayHeight );
            if(!b) {
                return false;
            }

            // The filter's separate R, G and B arrays feed the color conversion; the combined
            // colorArray is used only by setInputData.
            cArray.redArray   = a.rd70.getArrayR();
            cArray.greenArray = a.rd70.getArrayG();
            cArray.blueArray  = a.rd70.getArrayB();

            b = cArray.fill_HueASaturationLightness();
            if(!b) {
                return false;
            }

            /*
             *  0 -- Original image
             *  1 -- Hue only
             *  2 -- Saturation only
             *  3 -- Lightness only
             */
            if(HSG0_H1_S2_G3 == 0) {
                cArray.redArray   = cArray.hueArray;
                cArray.greenArray = cArray.saturationArray;
                cArray.blueArray  = cArray.lightnessArray;
            }
            else
            if(HSG0_H1_S2_G3 == 1) {
                cArray.redArray   = cArray.hueArray;
                cArray.greenArray = (int[])cArray.hueArray.Clone();
                cArray.blueArray  = (int[])cArray.hueArray.Clone();
            }
            else
            if(HSG0_H1_S2_G3 == 2) {
                cArray.redArray   = cArray.saturationArray;
                cArray.greenArray = (int[])cArray.saturationArray.Clone();
                cArray.blueArray  = (int[])cArray.saturationArray.Clone();
            }
            else
            if(HSG0_H1_S2_G3 == 3) {
                cArray.redArray   = cArray.lightnessArray;
                cArray.greenArray = (int[])cArray.lightnessArray.Clone();
                cArray.blueArray  = (int[])cArray.lightnessArray.Clone();
            }
            else {
                cArray.redArray   = cArray.hueArray;
                cArray.greenArray = (int[])cArray.hueArray.Clone();
                cArray.blueArray  = (int[])cArray.hueArray.Clone();
            }
                // cArray's own size fields follow the reduced grid.
                cArray.new_w = arrayWidth;
                cArray.new_h = arrayHeight;
            if( canPrint ) {
                printArray(cArray.redArray);
                appendText("\n\n");
                printArray(cArray.greenArray);
                appendText("\n\n");
                printArray(cArray.blueArray);
                appendText("\n\n");
            }

            // The result is checked only after background removal; on failure start returns false
            // without computing attributes.
            b = cArray.normalization();
            // Only the red result is tested for -1. A -1 passed on for green or blue gives
            // getRidOffBackground the empty band [1, 0], so that channel is left unchanged.
            int backGroundValue = cArray.backgroundValue(cArray.redArray);
            if(backGroundValue == -1) {
                appendText(cArray.getMessage()+"\n");
                return false;
            }
            cArray.getRidOffBackground(backGroundValue,cArray.redArray);
            if( canPrint ) {
                appendText("Red Background = "+ backGroundValue +"\n");
                appendText("Red Length = "+ cArray.redArray.Length +"\n");
            }

            backGroundValue = cArray.backgroundValue(cArray.greenArray);
            cArray.getRidOffBackground(backGroundValue,cArray.greenArray);
            if( canPrint ) {
                appendText("Green Background = "+ backGroundValue +"\n");
            }

            backGroundValue = cArray.backgroundValue(cArray.blueArray);
            cArray.getRidOffBackground(backGroundValue,cArray.blueArray);
            if( canPrint ) {
                appendText("Blue Background = "+ backGroundValue +"\n");
            }
            if( !b ) {
                return false;
            }

            if( canPrint ) {
                printArray(cArray.redArray);
                appendText("\n\n");
                printArray(cArray.greenArray);
                appendText("\n\n");
                printArray(cArray.blueArray);
                appendText("\n\n");
            }
            // Labeling runs on the cleaned arrays, and its result becomes the run's result.
            b = getAttributes();
            if( !b ) {
                return false;
            }
            return b;

        }

        /// <summary>
        /// This path skips image loading; getAttributes still reads cArray's channel arrays, so
        /// they must already hold at least new_w1 * new_h1 entries.
        /// </summary>
        public bool setInput1(int[] inputArray1, int new_w1, int new_h1) {
            /**
             * new_w is the actual width in pixel of the image
             * new_h is the actual height in pixel of the image
             */
            setInputData(inputArray1, new_w1, new_h1);
            return getAttributes();
        }

        private bool getAttributes() {
            /**
             * Calculate binaryArray from inputArray
             * Calculate area -- the total count of (data==1).
             */
            /*
             * 1) setBinaryArray() uses Feature of Redarray == 0 OR [1..8]
             */
            bool b = setBinaryArray();
            if( !b ) {
                return false;
            }
            // Current array[i][j] and the 8 neighbors.
            b = setConnectArray();
            if( !b ) {
                return false;
            }
            b = setCountingArray();
            if( !b ) {
                return false;
            }
            b = setEdgeArray();
            if( !b ) {
                return false;
            }
            if( canPrint ) {
                setText(this.toString());
                printEdgeArray();
            }
            return true;
        }
        public int getCount() {
            // ColorSegmentHSG indexes the Final arrays from 0 up to this count.
            return nObject;
        }
        /**
         * The Max Size of the object in the picture
         */
        public int getMaxArea() {
            return maxSize;
        }
        /**
         * The Min Size of the object in the picture
         */
        public int getMinArea() {
            return minSize;
        }
        /**
         * The Average Size of the object in the picture
         */
        public int getAvgArea() {
            return avgSize;
        }
        /**
         * The Sum Size of all Objects in the picture
         */
        public int getTotalArea() {
            return area;
        }
        public int getNormalizedW() {
            return new_w;
        }
        public int getNormalizedH() {
            return new_h;
        }

        public int[] getArea() {
            // Each getter returns the layer's array itself, so a caller that writes to it changes
            // the stored result.
            return this.sizeArrayFinal;
        }
        public int[] getPerimeter() {
            return this.sizeArrayEdgeFinal;
        }
        public int[] getX() {
            return this.xArrayFinal;
        }
        public int[] getY() {
            return this.yArrayFinal;
        }
    }
}
