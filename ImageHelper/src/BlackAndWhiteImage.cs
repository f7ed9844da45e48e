/*
 * A class with no fields, properties or methods.
 */
namespace Peldador.TransApplet80.ImageHelper
{
    public class BlackAndWhiteImage
    {
    }
}
