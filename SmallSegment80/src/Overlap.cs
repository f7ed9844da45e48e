using System;

namespace Peldador.TransApplet80.SmallSegment80 {
    public class Overlap {
        /// <summary>
        /// The overlap of the two boxes as a percent of the first box's area; 0 when the first box
        /// is empty.
        /// </summary>
        public int getPercentage( string x1, string y1, string w1, string h1,
                string x2, string y2, string w2, string h2 ) {
            int ax = int.Parse(x1), ay = int.Parse(y1), aw = int.Parse(w1), ah = int.Parse(h1);
            int bx = int.Parse(x2), by = int.Parse(y2), bw = int.Parse(w2), bh = int.Parse(h2);
            if( aw <= 0 || ah <= 0 ) {
                return 0;
            }
            int w = Math.Min(ax+aw, bx+bw) - Math.Max(ax, bx);
            int h = Math.Min(ay+ah, by+bh) - Math.Max(ay, by);
            if( w <= 0 || h <= 0 ) {
                return 0;
            }
            return (int)((long)w*h*100/((long)aw*ah));
        }
    }
}
