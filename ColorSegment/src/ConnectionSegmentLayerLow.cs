/*
 * Implements the labeling passes on the reduced grid plus a statistics step. setBinaryArray marks
 * a pixel as foreground when any quantized channel is nonzero and counts the area; setConnectArray
 * scores each interior foreground pixel by how many of its 3 by 3 neighborhood share its color
 * within one level and drops low scores; setCountingArray runs processing over the surviving
 * pixels and gathers statistics; setEdgeArray runs processingEdge4 and gathers statistics again.
 * getStatistics sizes every per-object array from theCount and runs its steps in a fixed order,
 * setting status only when all succeed.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;

/**********************************************
 * ConnectionSegmentLayerLow Functions 
 * 
 * 
 * 1) setBinaryArray
 * 2) setConnectArray
 * 3) setCountingArray
 * 4) setEdgeArray
 * 5) getStatistics
 */



namespace Peldador.TransApplet80.ColorSegment {
    class ConnectionSegmentLayerLow : ConnectionSegmentLayerData {
        public ConnectionSegmentLayerLow( ColorSegmentHSG d ):base(d) {
        }

        /**
         * 1) Set up binaryArray from the inputArray
         * 2) Calculate the "area"
         */
        internal bool setBinaryArray() {
            if( inputArray == null ) {
                return false;
            }
            // Row-major indexing i + new_w * j needs at least new_w * new_h entries.
            if( new_w*new_h > cArray.redArray.Length ) {
                return false;
            }
            binaryArray = new int[cArray.redArray.Length];
            int theArea = 0;
            for( int i = 0; i < cArray.redArray.Length; i++ ) {
                // After normalization every level is at least 1, so a pixel is background only
                // when background removal zeroed all three of its channels.
                if( cArray.redArray[i] >= 1 || cArray.blueArray[i] >= 1 || cArray.greenArray[i] >= 1 ) {
                    binaryArray[i] = 1;
                    theArea++;
                }
                else {
                    binaryArray[i] = 0;
                }
            }
            area = theArea;
            return true;
        }
        /**
         * Set up connectArray from the binaryArray:
         * the number of color-connected pixels among the pixel and its 8 neighbors.
         */
        internal bool setConnectArray() {
            if( binaryArray == null ) {
                return false;
            }
            connectArray = new int[inputArray.Length];
            // The outer rows and columns are skipped so all eight neighbors exist; they stay 0
            // from the allocation and never join an object.
            for( int j = 1; j < new_h-1; j++ ) {
                for( int i = 1; i < new_w-1; i++ ) {
                    if( binaryArray[i+new_w*j] == 0 ) {
                        connectArray[i+new_w*j] = 0;
                    }
                    else {
                        // The first term compares the pixel with itself and is always 1, so the
                        // sum ranges 1..9. Example: a pixel matching three neighbors scores 4 and
                        // survives any connectThreshold up to 4.
                        connectArray[i+new_w*j] =
                              cArray.colorConnected(i+new_w*j,i+new_w*j)
                            + cArray.colorConnected(i+new_w*j,i-1+new_w*j)
                            + cArray.colorConnected(i+new_w*j,i+1+new_w*j)
                            + cArray.colorConnected(i+new_w*j,i  +new_w*(j-1))
                            + cArray.colorConnected(i+new_w*j,i-1+new_w*(j-1))
                            + cArray.colorConnected(i+new_w*j,i+1+new_w*(j-1))
                            + cArray.colorConnected(i+new_w*j,i  +new_w*(j+1))
                            + cArray.colorConnected(i+new_w*j,i-1+new_w*(j+1))
                            + cArray.colorConnected(i+new_w*j,i+1+new_w*(j+1));
                        if( connectArray[i+new_w*j] < connectThreshold ) {
                            connectArray[i+new_w*j] = 0;
                        }
                    }
                }
            }
            return true;
        }
        /**
         * Setup countingArray from connectArray
         */
        internal bool setCountingArray() {
            if( connectArray == null ) {
                return false;
            }
            // Fresh arrays and theCount reset to 0 make each run start labeling from scratch.
            countingArray = new int[inputArray.Length];
            flagArray = new int[ARRAYSIZE];
            edgeArray = new int[inputArray.Length];
            theCount = 0;

            // Border pixels are skipped as in setConnectArray.
            for( int j = 1; j < new_h-1; j++ ) {
                for( int i = 1; i < new_w-1; i++ ) {
                    processing(i,j);
                }
            }
            /*
             * Now we need to get "sumCount" and "sizeArray" 
             */
            getStatistics();
            return true;

        }
        internal bool setEdgeArray() {
            if( countingArray == null ) {
                return false;
            }
            int i,j;
            for( j = 1; j < new_h-1; j++ ) {
                for( i = 1; i < new_w-1; i++ ) {
                    processingEdge4(i,j);
                }
            }
            // Statistics are recomputed after the edge pass so the results include what
            // processingEdge4 wrote.
            bool b = getStatistics();
            if( !b ) {
                return false;
            }
            return true;

        }
        internal bool getStatistics() {
            // theCount + 1 slots leave room for every index from 0 to theCount.
            sizeArray = new int[theCount+1];
            xArray = new int[theCount+1];
            yArray = new int[theCount+1];
            xStartArray = new int[theCount+1];
            yStartArray = new int[theCount+1];
            xEndArray = new int[theCount+1];
            yEndArray = new int[theCount+1];
            sizeArrayEdge = new int[theCount+1];

            bool b = initStatistics();
            if( !b ) {
                return false;
            }
            b = dataStatistics();
            if( !b ) {
                return false;
            }
            b = dataStatisticsEdge();
            if( !b ) {
                return false;
            }
            /*
             * Remove all nObjects with size < areaThreshold
             */
            b = sizeCut();
            if( !b ) {
                return false;
            }
            /*
             * Now setup the arrays for "result" 
             */

            // resultsStatistics uses "avgSize"
            b = resultsStatistics();
            if( !b ) {
                return false;
            }
            b = sortStatistics();
            if( !b ) {
                return false;
            }

            // status becomes true only after every step succeeded; a failure returns false earlier
            // and leaves it as it was.
            status = true;

            return true;
        }
    }
}
