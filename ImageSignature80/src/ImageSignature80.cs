// Named by the usings of 006; nothing fills it.
namespace Peldador.TransApplet80.ImageSignature80
{
}
