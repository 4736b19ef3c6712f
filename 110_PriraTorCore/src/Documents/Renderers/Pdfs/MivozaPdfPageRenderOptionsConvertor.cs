/*
 * Derives Mivoza image settings from page render options, using defaults when the image format
 * options are missing.
 */
using PriraTor.Core.Pdf;
using PriraTor.Pdf;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

/// <summary>
/// Maps render options to MIVOZA settings; the spec version and PDF format are resolved once, at
/// construction.
/// </summary>
internal class MivozaPdfPageRenderOptionsConvertor
{
    private readonly PdfPageRenderOptions _renderOptions;

    public PdfVersions SpecVersion { get; }
    public PdfFormats PdfFormat { get; }

    public MivozaPdfPageRenderOptionsConvertor(PdfPageRenderOptions render_options)
    {
        _renderOptions = render_options;

        (SpecVersion, PdfFormat) = new PdfFormatToSpecificationQuery(_renderOptions.Format).Query();
    }

    public int ConvertJpeqQuality()
    {
        // A null ImageFormat, or a quality of 0 or less, falls back to 75.
        return _renderOptions.ImageFormat?.JpegQuality > 0 ? _renderOptions.ImageFormat.JpegQuality : 75;
    }

    public MivozaImageCompressions ConvertBitonalCompression()
    {
        // Bitonal images get Ccitt4 whatever the options say.
        return MivozaImageCompressions.Ccitt4;
    }

    public MivozaImageCompressions ConvertColourCompression()
    {
        // Deflate is used only when LosslessCompression is true; false or a null ImageFormat
        // selects Jpeg.
        return _renderOptions.ImageFormat?.LosslessCompression ?? false ? MivozaImageCompressions.Deflate : MivozaImageCompressions.Jpeg;
    }
}
