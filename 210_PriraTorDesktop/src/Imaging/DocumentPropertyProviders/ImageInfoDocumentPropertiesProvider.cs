/*
 * Lists one page's image facts as name and value properties for the document properties. File name
 * and page number are always given, and the file size is given when the file exists. The provider
 * then opens the page only to read its image info. Pixel size and bits per pixel follow, plus
 * resolution and inch dimensions when both resolutions are known.
 */
using PriraTor.Core.Documents.DocumentPropertyProviders;
using PriraTor.Documents;
using PriraTor.Core.Imaging;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Desktop.Imaging.DocumentPropertyProviders
{
    /// <summary>
    /// The image facts of one page for the document properties: its file, page, size in pixels and inches, resolution
    /// and colour depth (read from the file, without loading the whole image).
    /// </summary>
    internal class ImageInfoDocumentPropertiesProvider : IDocumentPropertiesProvider
    {
        private readonly IFilePageReference _pageReference;
        private readonly ILogger _logger;

        public ImageInfoDocumentPropertiesProvider(IFilePageReference page_reference, ILogger logger)
        {
            _pageReference = page_reference;
            _logger = logger;
        }

        /// <summary>
        /// The lazy sequence runs to the end here, synchronously, so the file reads happen before
        /// the already completed task is returned.
        /// </summary>
        public Task<List<DocumentProperty>> GetProperties() => Task.FromResult(GetImageProperties().ToList());

        private IEnumerable<DocumentProperty> GetImageProperties()
        {
            yield return new DocumentProperty { Name = "Image File", Value = Path.GetFileName(_pageReference.Path) };
            yield return new DocumentProperty { Name = "Image Page", Value = _pageReference.PageNumber.ToString() };

            if (File.Exists(_pageReference.Path))
            {
                // The size is the byte length of the whole file, not of this page.
                yield return new DocumentProperty { Name = "Image File Size", Value = PriraTor.Environment.ByteFormatter.FormatValue(new FileInfo(_pageReference.Path).Length) };
            }

            PriraTor.Images.ImageInfo? info = null;
            // The acquirer is disposed as soon as ImageInfo has been read. If reading throws, the
            // warning is logged and info stays null.
            try
            {
                using var acquirer = new FileImageAcquirer(_pageReference, _logger);
                info = acquirer.ImageInfo;
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Unable to read the image details of '{path}': {error}", _pageReference.Path, ex.Message);
            }

            // When info is null or empty, only the file and page properties already yielded are
            // returned.
            if (info == null || info.IsEmpty)
            {
                yield break;
            }

            yield return new DocumentProperty { Name = "Image Size", Value = $"{info.ImageWidth} x {info.ImageHeight} pixels" };
            // Inches are shown only with a positive resolution on both axes, so a file without
            // resolution data gives no resolution or dimension entries.
            if (info.ResolutionX > 0 && info.ResolutionY > 0)
            {
                yield return new DocumentProperty { Name = "Image Resolution", Value = $"{info.ResolutionX:0.#} x {info.ResolutionY:0.#} DPI" };
                yield return new DocumentProperty { Name = "Image Dimensions", Value = $"{info.ImageWidthInches:0.##} x {info.ImageHeightInches:0.##} inches" };
            }
            yield return new DocumentProperty { Name = "Bits Per Pixel", Value = info.ImageBPP.ToString() };
        }
    }
}
