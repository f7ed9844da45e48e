/*
 * Declares an internal class with only an empty parameterless constructor and no members.
 */
using Peldador.TransApplet80.ImageHelper;

namespace Peldador.TransApplet80.VisualData_ColorCorrection
{
    internal class I_VisualData_ColorCorrection
    {
        public I_VisualData_ColorCorrection()
        {

        }
    }
}
