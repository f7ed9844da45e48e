/*
 * Two-pass connected-component labelling on a new_w by new_h grid of cells, followed by statistics
 * for each region. processing must see cells row by row, left to right. It gives each connected
 * cell a provisional label and links labels that meet through flagArray. initStatistics then
 * replaces every label with the root of its chain, and processingEdge4 marks border cells.
 * dataStatistics, dataStatisticsEdge, sizeCut, resultsStatistics and sortStatistics then gather
 * each label's size, centre, box and edge count. They drop small regions and pack the rest into
 * the Final arrays, largest first.
 */
using System;
using System.Text;

namespace Peldador.TransApplet80.ColorSegment {
    /// <summary>
    /// Data and the labelling steps under ConnectionSegmentLayerLow: cells of the reduced grid get
    /// region labels, then each region its size, centre, box and edge count.
    /// </summary>
    class ConnectionSegmentLayerData {
        internal ColorSegmentHSG a;
        internal ColorPixelArrays cArray = new ColorPixelArrays();

        internal int[] inputArray;
        internal int[] binaryArray;
        /// <summary>
        /// A nonzero entry marks a cell to label; a zero cell ends with label 0.
        /// </summary>
        internal int[] connectArray;
        /// <summary>
        /// Per cell, 0 means no region and anything else is the cell's label, which becomes its
        /// root label after initStatistics.
        /// </summary>
        internal int[] countingArray;
        /// <summary>
        /// Parent links between labels. flagArray[l] == l marks a root, and every other link points
        /// to a smaller label, so rootLabel always ends.
        /// </summary>
        internal int[] flagArray;
        /// <summary>
        /// 1 at cells that processingEdge4 finds on a region's border, 0 elsewhere.
        /// </summary>
        internal int[] edgeArray;

        internal int new_w;
        internal int new_h;
        internal int originalW;
        internal int originalH;
        /// <summary>
        /// setInputData sets this to w*h+1: slot 0 for no label plus one label per cell, the most
        /// processing can hand out.
        /// </summary>
        internal int ARRAYSIZE = 1;

        /// <summary>
        /// Highest label handed out so far; labels run from 1 to theCount.
        /// </summary>
        internal int theCount = 0;
        internal int area = 0;
        internal bool status = false;
        internal int connectThreshold = 4;
        /// <summary>
        /// sizeCut drops regions with fewer cells than this; at 1 only empty labels fall under it,
        /// so nothing is cut.
        /// </summary>
        internal int areaThreshold = 1;
        internal bool canPrint = false;

        /// <summary>
        /// These arrays are indexed by label: size, x and y summed and later averaged, box corners,
        /// and edge cell count.
        /// </summary>
        internal int[] sizeArray;
        internal int[] xArray;
        internal int[] yArray;
        internal int[] xStartArray;
        internal int[] yStartArray;
        internal int[] xEndArray;
        internal int[] yEndArray;
        internal int[] sizeArrayEdge;

        /// <summary>
        /// nObject and the Final arrays describe the kept regions at indexes 0 to nObject-1,
        /// ordered largest first after sortStatistics.
        /// </summary>
        internal int nObject = 0;
        internal int maxSize = 0;
        internal int minSize = 0;
        internal int avgSize = 0;
        internal int[] sizeArrayFinal = new int[0];
        internal int[] sizeArrayEdgeFinal = new int[0];
        internal int[] xArrayFinal = new int[0];
        internal int[] yArrayFinal = new int[0];
        internal int[] xStartArrayFinal = new int[0];
        internal int[] yStartArrayFinal = new int[0];
        internal int[] xEndArrayFinal = new int[0];
        internal int[] yEndArrayFinal = new int[0];

        public ConnectionSegmentLayerData( ColorSegmentHSG d ) {
            a = d;
        }

        /// <summary>
        /// Keeps a reference to the array and derives ARRAYSIZE. A null array, or one shorter than
        /// w*h, is refused and leaves the previous input in place. Example: w 10 and h 8 need 80
        /// entries and give ARRAYSIZE 81.
        /// </summary>
        internal bool setInputData( int[] array, int w, int h ) {
            if( array == null || array.Length < w*h ) {
                return false;
            }
            inputArray = array;
            new_w = w;
            new_h = h;
            ARRAYSIZE = w*h + 1;
            return true;
        }

        /// <summary>
        /// Follows parent links up to the root; links are not shortened, so each call walks the
        /// whole chain.
        /// </summary>
        private int rootLabel( int label ) {
            while( flagArray[label] != label ) {
                label = flagArray[label];
            }
            return label;
        }

        /// <summary>
        /// Labels cell (i, j) from its left, upper left, upper and upper right neighbours; labels
        /// that meet here are recorded in flagArray as one region.
        /// </summary>
        internal void processing( int i, int j ) {
            // The four neighbours lie to the left and above, so they must already be labelled.
            // With i from 1 to new_w-2 and j of at least 1, each neighbour stays in the cell's own
            // row or the row above.
            int k = i+new_w*j;
            // Cleared first, so a cell that is not connected ends with label 0.
            countingArray[k] = 0;
            if( connectArray[k] == 0 ) {
                return;
            }
            int[] neighbours = { k-1, k-1-new_w, k-new_w, k+1-new_w };
            int label = 0;
            foreach( int n in neighbours ) {
                // Each labelled neighbour that colorConnected reports as 1 joins in. The cell
                // takes the smallest root seen, and the larger root is linked under it. Example: a
                // left root of 2 sets label to 2; an upper right root of 1 then sets flagArray[2]
                // = 1, and the cell gets 1.
                if( countingArray[n] > 0 && cArray.colorConnected(k, n) == 1 ) {
                    int root = rootLabel(countingArray[n]);
                    if( label == 0 ) {
                        label = root;
                    }
                    else if( root < label ) {
                        flagArray[label] = root;
                        label = root;
                    }
                    else if( root > label ) {
                        flagArray[root] = label;
                    }
                }
            }
            // No neighbour joined, so the cell gets a fresh label that is its own root.
            if( label == 0 ) {
                label = ++theCount;
                flagArray[label] = label;
            }
            countingArray[k] = label;
        }

        /// <summary>
        /// Marks a labelled cell as edge when any of its four direct neighbours has a different
        /// label, 0 included. Labels are compared as stored, so this gives region borders only
        /// after initStatistics has turned them into roots. i from 1 to new_w-2 and j from 1 to
        /// new_h-2 keep the neighbours in range.
        /// </summary>
        internal void processingEdge4( int i, int j ) {
            int k = i+new_w*j;
            int label = countingArray[k];
            edgeArray[k] = 0;
            if( label == 0 ) {
                return;
            }
            if( countingArray[k-1] != label || countingArray[k+1] != label
                    || countingArray[k-new_w] != label || countingArray[k+new_w] != label ) {
                edgeArray[k] = 1;
            }
        }

        internal bool initStatistics() {
            // Replaces every provisional label with its root, so each region carries one label
            // from here on.
            for( int k = 0; k < countingArray.Length; k++ ) {
                if( countingArray[k] > 0 ) {
                    countingArray[k] = rootLabel(countingArray[k]);
                }
            }
            // Only the sums are cleared. The box arrays need no clearing because dataStatistics
            // sets them at a label's first cell.
            Array.Clear(sizeArray, 0, sizeArray.Length);
            Array.Clear(xArray, 0, xArray.Length);
            Array.Clear(yArray, 0, yArray.Length);
            Array.Clear(sizeArrayEdge, 0, sizeArrayEdge.Length);
            return true;
        }

        internal bool dataStatistics() {
            // Rows are scanned top-down, so a label's first cell fixes yStart and each later cell
            // moves yEnd. x needs min and max because a region's rows start and end at different
            // columns.
            for( int j = 0; j < new_h; j++ ) {
                for( int i = 0; i < new_w; i++ ) {
                    int label = countingArray[i+new_w*j];
                    if( label == 0 ) {
                        continue;
                    }
                    if( sizeArray[label] == 0 ) {
                        xStartArray[label] = xEndArray[label] = i;
                        yStartArray[label] = yEndArray[label] = j;
                    }
                    sizeArray[label]++;
                    xArray[label] += i;
                    yArray[label] += j;
                    xStartArray[label] = Math.Min(xStartArray[label], i);
                    xEndArray[label] = Math.Max(xEndArray[label], i);
                    yEndArray[label] = j;
                }
            }
            // Integer division turns the sums into centres: cells at x 1 and 2 give 3/2 = 1.
            // Labels that are not roots have size 0 and are skipped.
            for( int label = 1; label <= theCount; label++ ) {
                if( sizeArray[label] > 0 ) {
                    xArray[label] /= sizeArray[label];
                    yArray[label] /= sizeArray[label];
                }
            }
            return true;
        }

        internal bool dataStatisticsEdge() {
            // processingEdge4 marks only labelled cells, so each edge cell has a nonzero label and
            // its count goes to that region.
            for( int k = 0; k < edgeArray.Length; k++ ) {
                if( edgeArray[k] == 1 ) {
                    sizeArrayEdge[countingArray[k]]++;
                }
            }
            return true;
        }

        /// <summary>
        /// A region is dropped by setting its size to 0, since resultsStatistics keeps only sizes
        /// above 0. This must run after dataStatistics, which rebuilds the sizes.
        /// </summary>
        internal bool sizeCut() {
            for( int label = 1; label <= theCount; label++ ) {
                if( sizeArray[label] < areaThreshold ) {
                    sizeArray[label] = 0;
                }
            }
            return true;
        }

        internal bool resultsStatistics() {
            // The first pass counts the kept regions to size the Final arrays, and the second
            // copies them in label order. With none kept, the arrays are empty and max, min and
            // average stay 0.
            nObject = 0;
            for( int label = 1; label <= theCount; label++ ) {
                if( sizeArray[label] > 0 ) {
                    nObject++;
                }
            }
            sizeArrayFinal = new int[nObject];
            sizeArrayEdgeFinal = new int[nObject];
            xArrayFinal = new int[nObject];
            yArrayFinal = new int[nObject];
            xStartArrayFinal = new int[nObject];
            yStartArrayFinal = new int[nObject];
            xEndArrayFinal = new int[nObject];
            yEndArrayFinal = new int[nObject];
            maxSize = 0;
            minSize = 0;
            avgSize = 0;
            int n = 0;
            for( int label = 1; label <= theCount; label++ ) {
                if( sizeArray[label] == 0 ) {
                    continue;
                }
                sizeArrayFinal[n] = sizeArray[label];
                sizeArrayEdgeFinal[n] = sizeArrayEdge[label];
                xArrayFinal[n] = xArray[label];
                yArrayFinal[n] = yArray[label];
                xStartArrayFinal[n] = xStartArray[label];
                yStartArrayFinal[n] = yStartArray[label];
                xEndArrayFinal[n] = xEndArray[label];
                yEndArrayFinal[n] = yEndArray[label];
                // n == 0 seeds both max and min from the first kept region.
                if( n == 0 || sizeArray[label] > maxSize ) {
                    maxSize = sizeArray[label];
                }
                if( n == 0 || sizeArray[label] < minSize ) {
                    minSize = sizeArray[label];
                }
                avgSize += sizeArray[label];
                n++;
            }
            if( nObject > 0 ) {
                // Integer average: sizes 5, 6 and 6 give 17/3 = 5.
                avgSize = avgSize/nObject;
            }
            return true;
        }

        internal bool sortStatistics() {
            // Needs nObject from resultsStatistics. Indexes are sorted by a clone of the sizes, so
            // sizeArrayFinal stays intact until reorder reads it, then reversed for largest first.
            // Example: sizes {5, 9, 2} give order {2, 0, 1}, reversed to {1, 0, 2}, so the sizes
            // become {9, 5, 2}. Array.Sort is not stable, so equal sizes may come in either order.
            int[] order = new int[nObject];
            for( int n = 0; n < nObject; n++ ) {
                order[n] = n;
            }
            int[] sizes = (int[])sizeArrayFinal.Clone();
            Array.Sort(sizes, order);
            Array.Reverse(order);
            sizeArrayFinal = reorder(sizeArrayFinal, order);
            sizeArrayEdgeFinal = reorder(sizeArrayEdgeFinal, order);
            xArrayFinal = reorder(xArrayFinal, order);
            yArrayFinal = reorder(yArrayFinal, order);
            xStartArrayFinal = reorder(xStartArrayFinal, order);
            yStartArrayFinal = reorder(yStartArrayFinal, order);
            xEndArrayFinal = reorder(xEndArrayFinal, order);
            yEndArrayFinal = reorder(yEndArrayFinal, order);
            return true;
        }

        /// <summary>
        /// Returns a new array whose entry n is array[order[n]].
        /// </summary>
        private int[] reorder( int[] array, int[] order ) {
            int[] sorted = new int[order.Length];
            for( int n = 0; n < order.Length; n++ ) {
                sorted[n] = array[order[n]];
            }
            return sorted;
        }

        internal void appendText( string s ) {
            a.h80.appendText(s);
        }

        internal void setText( string s ) {
            a.h80.setText(s);
        }

        /// <summary>
        /// One grid row per line with space-separated values, sent through the owner's h80.
        /// </summary>
        internal void printArray( int[] array ) {
            StringBuilder sb = new StringBuilder();
            for( int j = 0; j < new_h; j++ ) {
                for( int i = 0; i < new_w; i++ ) {
                    sb.Append(array[i+new_w*j]+" ");
                }
                sb.Append("\n");
            }
            appendText(sb.ToString());
        }

        internal void printEdgeArray() {
            printArray(edgeArray);
        }

        /// <summary>
        /// Columns run xStart, xEnd, then yStart, yEnd; edge counts are not printed.
        /// </summary>
        public string toString() {
            StringBuilder sb = new StringBuilder();
            sb.Append("Count = "+nObject+"\n");
            sb.Append("Size\tX\tY\txStart\txEnd\tyStart\tyEnd\n");
            for( int n = 0; n < nObject; n++ ) {
                sb.Append(sizeArrayFinal[n]+"\t"+xArrayFinal[n]+"\t"+yArrayFinal[n]+"\t"+
                        xStartArrayFinal[n]+"\t"+xEndArrayFinal[n]+"\t"+
                        yStartArrayFinal[n]+"\t"+yEndArrayFinal[n]+"\n");
            }
            return sb.ToString();
        }
    }
}
