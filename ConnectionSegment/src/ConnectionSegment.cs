/*
 * Lightness segmenter on ColorSegmentHSG. Unlike ColorSegment, it passes null for the
 * preprocessing filter, and for a key it calls the base class's getConnectionSegment with 3 as the
 * second argument.
 */
using System.Windows.Forms;

using Peldador.TransApplet80.ColorSegment;
using Peldador.TransApplet80.Results_1N80;

namespace Peldador.TransApplet80.ConnectionSegment {
    /// <summary>
    /// The gray-level connection segmenter: ColorSegmentHSG's segmentation on lightness.
    /// </summary>
    public class ConnectionSegment : ColorSegmentHSG, I_ConnectionSegment {
        public ConnectionSegment( RichTextBox dis, ImageProcessing80.ImageProcessing80 ip70a,
                ReductionFilter80.ReductionFilter80 rd70a )
                : base(dis, null, ip70a, rd70a) {
        }

        public Results_1N getConnectionSegment( string sKey ) {
            return getConnectionSegment(sKey, 3);
        }
    }
}
