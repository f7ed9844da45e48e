/*
 * Creates one instance of each shared filter and hands the text box only to the preprocessing
 * filter. results_1N stays null here until a segmenter assigns it. The writers in
 * ImageSignatureFilterSegmentLayerLow return false while it is null or empty.
 */
using System.Windows.Forms;
using Peldador.TransApplet80.ImageSignatureFilter80;
using Peldador.TransApplet80.Results_1N80;

namespace Peldador.TransApplet80.EntryPoint80
{
    /// <summary>
    /// The filters that the parts share, and the results the segmenters leave.
    /// </summary>
    public class EntryPoint80
    {
        public ImageSignatureFilter signatureFilter;
        public ImageProcessing80.ImageProcessing80 imageProcessingFilter;
        public ReductionFilter80.ReductionFilter80 reductionFilter;
        public ImagePacket80.ImagePacket80 imagePacket;
        public ImagePreProcessing80.ImagePreProcessing80 imagePreProcessingFilter;
        public Results_1N results_1N;

        public EntryPoint80(RichTextBox display)
        {
            signatureFilter = new ImageSignatureFilter();
            imageProcessingFilter = new ImageProcessing80.ImageProcessing80();
            reductionFilter = new ReductionFilter80.ReductionFilter80();
            imagePacket = new ImagePacket80.ImagePacket80();
            imagePreProcessingFilter = new ImagePreProcessing80.ImagePreProcessing80(display);
        }
    }
}
