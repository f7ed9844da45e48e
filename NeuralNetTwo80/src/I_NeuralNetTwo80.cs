using Peldador.TransApplet80.Results_1N80;
using System.Drawing;

namespace Peldador.TransApplet80.NeuralNetTwo80
{
	/// <summary><font face="Helvetica" size="2">
	/// NeuralNet80 Fingerprint Transformer --
	/// Poly Biometric Transformer
	/// </font></summary>
    internal interface I_NeuralNetTwo80
    {
        // 1:N mode
        Results_1N findMatch1N(string[] fileList,int fCode);
        // 1:1 mode
        Results_1N findMatch11(Bitmap img1,int fCode);
    }
}
