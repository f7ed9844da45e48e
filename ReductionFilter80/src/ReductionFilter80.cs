/*
 * setImage fills four parallel arrays with one entry per 2 by 2 cell, and the getters return them
 * together with their width and height. The status says whether those arrays come from the last
 * image given. All averages use integer division: a cell whose red values are 1, 2, 2 and 2 gets a
 * red of 7 / 4 = 1.
 */
using System.Drawing;

namespace Peldador.TransApplet80.ReductionFilter80
{
    /// <summary>
    /// Cuts an image into cells of 2 by 2 pixels and keeps, per cell in row order, the average
    /// red, green and blue and their mean as the gray level. A last odd row or column is left out.
    /// </summary>
    public class ReductionFilter80
    {
        internal int[] grayArray;
        internal int[] redArray;
        internal int[] greenArray;
        internal int[] blueArray;
        internal int arrayWidth = 0;
        internal int arrayHeight = 0;
        internal bool status = false;

        public void setImage(Bitmap b)
        {
            // Status is cleared first, so a null image or one under 2 pixels a side reports false.
            // The arrays and sizes from the previous image stay as they were.
            status = false;
            if (b == null || b.Width < 2 || b.Height < 2)
            {
                return;
            }
            // A 5 by 3 image gives a width of 2 and a height of 1, so two cells; pixel column 4
            // and row 2 are never read.
            arrayWidth = b.Width / 2;
            arrayHeight = b.Height / 2;
            int n = arrayWidth * arrayHeight;
            grayArray = new int[n];
            redArray = new int[n];
            greenArray = new int[n];
            blueArray = new int[n];
            for (int j = 0; j < arrayHeight; j++)
            {
                for (int i = 0; i < arrayWidth; i++)
                {
                    int r = 0, g = 0, bl = 0;
                    for (int dy = 0; dy < 2; dy++)
                    {
                        for (int dx = 0; dx < 2; dx++)
                        {
                            Color c = b.GetPixel(2 * i + dx, 2 * j + dy);
                            r += c.R;
                            g += c.G;
                            bl += c.B;
                        }
                    }
                    // Cells are stored row by row, so cell (i, j) is at index i + arrayWidth * j.
                    int k = i + arrayWidth * j;
                    redArray[k] = r / 4;
                    greenArray[k] = g / 4;
                    blueArray[k] = bl / 4;
                    // Gray is taken from the averages that were already truncated: 10, 11 and 12
                    // give 33 / 3 = 11.
                    grayArray[k] = (redArray[k] + greenArray[k] + blueArray[k]) / 3;
                }
            }
            status = true;
        }

        public bool getReductionFilterStatus()
        {
            return status;
        }

        public int[] getArray()
        {
            return grayArray;
        }

        public int[] getArrayR()
        {
            return redArray;
        }

        public int[] getArrayG()
        {
            return greenArray;
        }

        public int[] getArrayB()
        {
            return blueArray;
        }

        public int getArrayWidth()
        {
            return arrayWidth;
        }

        public int getArrayHeight()
        {
            return arrayHeight;
        }
    }
}
