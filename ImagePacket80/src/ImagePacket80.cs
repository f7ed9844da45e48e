/*
 * Holds no members; EntryPoint80 creates and exposes one instance.
 */
namespace Peldador.TransApplet80.ImagePacket80
{
    public class ImagePacket80
    {
    }
}
