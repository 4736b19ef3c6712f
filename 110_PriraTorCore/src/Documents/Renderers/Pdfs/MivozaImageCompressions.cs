/*
 * Internal list of three image compressions, Ccitt4, Deflate and Jpeg, numbered from zero.
 */
namespace PriraTor.Core.Documents.Renderers.Pdfs;

internal enum MivozaImageCompressions
{
    Ccitt4,
    Deflate,
    Jpeg
}
