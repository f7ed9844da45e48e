/*
 * Hue segmenter. It builds on ColorSegmentHSG with all four filters it is given, and for a key it
 * calls the base class's two-argument getConnectionSegment with 1 as the second argument.
 */
using System.Windows.Forms;

using Peldador.TransApplet80.Results_1N80;

namespace Peldador.TransApplet80.ColorSegment {
    /// <summary>
    /// The colour segmenter: ColorSegmentHSG's segmentation on hue.
    /// </summary>
    public class ColorSegment : ColorSegmentHSG, I_ConnectionSegment {
        public ColorSegment( RichTextBox dis, ImagePreProcessing80.ImagePreProcessing80 ippa,
                ImageProcessing80.ImageProcessing80 ip70a, ReductionFilter80.ReductionFilter80 rd70a )
                : base(dis, ippa, ip70a, rd70a) {
        }

        public Results_1N getConnectionSegment( string sKey ) {
            return getConnectionSegment(sKey, 1);
        }
    }
}
