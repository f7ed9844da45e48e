// Named by the usings of ImageSignatureFilterSegment80; nothing fills it.
namespace Peldador.TransApplet80.ImageSignature80
{
}
