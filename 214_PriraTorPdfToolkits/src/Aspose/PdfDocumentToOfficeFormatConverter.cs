/*
 * Converts a PDF read from one stream into a Word or Excel file written to another stream. Before
 * saving, each page is checked. A page with exactly one image that covers its crop box and that
 * also has text has that text made black and filled, and the image is deleted. This lets text
 * lying under a full-page image show in the office output. The save options then follow from the
 * requested format.
 */
using System;
using System.IO;
using System.Linq;
using Aspose.Pdf;
using Aspose.Pdf.Facades;
using Aspose.Pdf.Text;
using PriraTor.Drawing;
using Microsoft.Extensions.Logging;
using Color = Aspose.Pdf.Color;

namespace PriraTor.Pdf.Toolkits.Aspose
{
    public sealed class PdfDocumentToOfficeFormatConverter
    {
        private readonly ILogger _logger;

        public PdfDocumentToOfficeFormatConverter(ILogger logger)
        {
            LicenseUtil.EnsureLicensed();

            _logger = logger;
        }

        public void Convert(Stream input_stream, Stream output_stream, OfficeOutputFormats format)
        {
            using (var editor = new PdfContentEditor())
            {
                editor.BindPdf(input_stream);

                foreach (Page page in editor.Document.Pages)
                {
                    OptimisePageContent(editor, page);
                }

                // The options are chosen after every page has been edited, so an unsupported
                // format throws only after that work, but before anything is written to
                // output_stream.
                SaveOptions save_options = GetSaveOptionsForOutputFormat(format);

                _logger.LogInformation($"Converting PDF to {format.ToString().ToUpper()}");
                editor.Document.Save(output_stream, save_options);
            }
        }

        private void OptimisePageContent(PdfContentEditor editor, Page page)
        {
            var image_absorber = new ImagePlacementAbsorber();
            page.Accept(image_absorber);

            // Only pages with exactly one image placement are changed. Pages with no images or
            // with several images are saved as they are.
            if (image_absorber.ImagePlacements.Count == 1 && ImageFitsPage(image_absorber.ImagePlacements.First(), page))
            {
                page.FreeMemory();

                var text_absorber = new TextFragmentAbsorber();
                page.Accept(text_absorber);

                if (text_absorber.TextFragments.Count > 0)
                {
                    foreach (TextFragment fragment in text_absorber.TextFragments)
                    {
                        // Forcing black filled rendering makes text visible that was drawn
                        // invisible or in another colour once the covering image is gone.
                        fragment.TextState.ForegroundColor = Color.Black;
                        fragment.TextState.RenderingMode = TextRenderingMode.FillText;
                    }

                    _logger.LogInformation($"Removing images from page {page.Number} to show hidden text");

                    // The image is removed only when text was found, so an image-only page keeps
                    // its picture. Index 1 is the page's single image.
                    editor.DeleteImage(page.Number, new[] { 1 });
                    page.FreeMemory();
                }
            }
        }

        /// <summary>
        /// True when the image box starts at or before the crop box's left and top and is at least
        /// as wide and tall. For example, a 612×792 image at (0,0) fits a 612×792 crop box, while a
        /// 611-wide one does not.
        /// </summary>
        private static bool ImageFitsPage(ImagePlacement image_placement, Page page)
        {
            System.Drawing.Rectangle image_box = image_placement.Rectangle.ToRect();
            System.Drawing.Rectangle page_box = page.CropBox.ToRect();

            return image_box.Left <= page_box.Left
                   && image_box.Top <= page_box.Top
                   && image_box.Width >= page_box.Width
                   && image_box.Height >= page_box.Height;
        }

        /// <summary>
        /// Xls is written as XML Spreadsheet 2003, not a binary workbook. The Docx and Xlsx aliases
        /// share values with DocX and XlsX, so they reach those cases.
        /// </summary>
        private static SaveOptions GetSaveOptionsForOutputFormat(OfficeOutputFormats format)
        {
            switch (format)
            {
                case OfficeOutputFormats.Doc:
                {
                    return new DocSaveOptions { Format = DocSaveOptions.DocFormat.Doc };
                }
                case OfficeOutputFormats.DocX:
                {
                    return new DocSaveOptions { Format = DocSaveOptions.DocFormat.DocX };
                }
                case OfficeOutputFormats.Xls:
                {
                    return new ExcelSaveOptions { Format = ExcelSaveOptions.ExcelFormat.XMLSpreadSheet2003 };
                }
                case OfficeOutputFormats.XlsX:
                {
                    return new ExcelSaveOptions { Format = ExcelSaveOptions.ExcelFormat.XLSX };
                }
                default:
                {
                    throw new ArgumentException($"Format '{format}' is not supported", nameof(format));
                }
            }
        }
    }
}
