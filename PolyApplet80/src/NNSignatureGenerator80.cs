using Peldador.TransApplet80.ImageSignatureFilter80;

namespace Peldador.PolyApplet80
{
    /// <summary>
    /// The signature generator of NeuralNet80: the ImageSignatureFilter signature.
    /// </summary>
    public class NNSignatureGenerator80 : ImageSignatureFilter
    {
    }
}
