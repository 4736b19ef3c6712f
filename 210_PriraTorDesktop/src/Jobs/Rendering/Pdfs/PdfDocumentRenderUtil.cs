/*
 * Builds PDF output settings from a job: document metadata, keywords, watermarks, encryption and
 * per-page rendering. PdfDocumentRenderOptionsFromJob is the entry point and calls the smaller
 * builders for watermarks, encryption and page options. The page options builder in turn uses the
 * image-format builder. Callers supply placeholder replacement and the scan and enhancement
 * settings text as delegates, which are only invoked when the job calls for them.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Documents;
using PriraTor.Drawing;
using PriraTor.Kfis.Models;
using PriraTor.Pdf;
using PriraTor.Pdf.Text;
using System.Drawing;

namespace PriraTor.Desktop.Jobs.Rendering.Pdfs
{
    internal static class PdfDocumentRenderUtil
    {
        public static PdfDocumentRenderOptions PdfDocumentRenderOptionsFromJob(
            JobConfiguration job, Func<string, string> replace_placeholders, BatchSources batch_source,
            PdfMetadata pdf_metadata, Func<string> scan_settings_text, Func<string> enhance_settings_text)
        {
            // Keywords fall back to a new list because the steps below add to it. Bookmarks stay
            // null when the metadata has none, and every bookmark points at page 1.
            // OutputAsSinglePages is the inverse of job.MultiPage.
            var options = new PdfDocumentRenderOptions
            {
                Keywords = pdf_metadata.Keywords ?? new List<string>(),
                Author = pdf_metadata.Author,
                Title = pdf_metadata.Title,
                Subject = pdf_metadata.Subject,
                Watermarks = PdfWatermarksFromJob(job, replace_placeholders),
                Bookmarks = pdf_metadata.Bookmarks?.Select(i => new PdfBookmark { Title = i, PageNumber = 1 }).ToList(),
                EncryptionOptions = PdfEncryptionOptionsFromJob(job),
                PageRenderOptions = PdfPageRenderOptionsFromJob(job),
                OutputAsSinglePages = !job.MultiPage,
                Linearize = job.FastOpenPdf
            };

            // adding keywords
            if (job.SaveScanEnhanceSettingsInPdfKeywords && batch_source == BatchSources.Scanned)
            {
                // Scan settings only apply to scanned batches. For example, settings text "abc"
                // adds the keyword "(SS=abc)".
                options.Keywords.Add($"(SS={scan_settings_text()})");
            }

            // This check is independent of the one above, so a scanned batch with enhancement
            // enabled gets both an SS and an ES keyword.
            if (job.SaveScanEnhanceSettingsInPdfKeywords && JobUtil.EnhancementEnabledForBatchSource(job, batch_source))
            {
                options.Keywords.Add($"(ES={enhance_settings_text()})");
            }

            return options;
        }

        public static PdfPageRenderOptions PdfPageRenderOptionsFromJob(JobConfiguration job)
        {
            // Minimum and maximum resolution are both the job's output density, giving a single
            // allowed value per axis.
            return new PdfPageRenderOptions
            {
                Format = job.PdfFormat,
                TextSearchable = job.UseTextSearchablePdf,
                ImageFormat = PdfImageFormatFromJob(job),
                ResolutionMinimumLimit = new Dpi { Horizontal = job.OutputDensityH, Vertical = job.OutputDensityV },
                ResolutionMaximumLimit = new Dpi { Horizontal = job.OutputDensityH, Vertical = job.OutputDensityV }
            };
        }

        public static PdfImageFormat PdfImageFormatFromJob(JobConfiguration job)
        {
            return new PdfImageFormat
            {
                LosslessCompression = job.UseLosslessCompression,
                JpegQuality = job.PdfJpegQuality
            };
        }

        public static PdfSecurityOptions PdfEncryptionOptionsFromJob(JobConfiguration job)
        {
            // Null means no protection. When protection is enabled, both passwords are passed
            // through as configured.
            return job.UsePdfProtection
            ? new PdfSecurityOptions { OwnerPassword = (string)job.PdfOwnerPassword, UserPassword = (string)job.PdfUserPassword }
            : null;
        }

        public static IList<PdfWatermark> PdfWatermarksFromJob(JobConfiguration job, Func<string, string> replace_placeholders)
        {
            // Watermarks require an AuditStampType of 2, the watermark flag and non-empty
            // watermark text. Otherwise the method returns null, not an empty list.
            if (job.AuditStampType != 2 || !job.AuditStampWaterMark || string.IsNullOrEmpty(job.AuditStampAdvUserDefinedWatermark))
                return null;

            var colour = ColourFromName(job.OutputMarkupColour);
            var text = replace_placeholders(job.AuditStampAdvUserDefinedWatermark);

            // MarkupFontSettings is read as name;size;style, so "Arial;10;Bold Italic" gives a
            // 10-point bold italic Arial font. A missing or unparsable size, parsed with the
            // current culture, becomes 12. A null setting gives a null name and size 12.
            var markup_font_settings = job.MarkupFontSettings?.Split(';') ?? Array.Empty<string>();
            if (markup_font_settings.Length < 2 || !double.TryParse(markup_font_settings[1], out var font_size)) font_size = 12;
            var font_style = markup_font_settings.Length > 2 ? markup_font_settings[2] : string.Empty;
            // Style matching is a case-insensitive substring test, so "bold" or "SemiBold" both
            // set Bold.
            var font = new PdfFont
            {
                Name = markup_font_settings.Length > 0 ? markup_font_settings[0] : null,
                Size = font_size,
                Bold = font_style.Contains("Bold", StringComparison.CurrentCultureIgnoreCase),
                Italic = font_style.Contains("Italic", StringComparison.CurrentCultureIgnoreCase),
            };
            // left, top
            // left, middle
            // left, bottom
            var watermarks = new PdfWatermark[]
            {
                new()
                {
                    // All three watermarks share the same colour, font object and
                    // placeholder-replaced text, and all are left-aligned. Only the middle one is
                    // rotated, by 45 degrees.
                    ForegroundColour = colour,
                    Font = font,
                    Text = text,
                    HorizontalAlignment = PdfStringHorizontalAlignment.Left,
                    VerticalAlignment = PdfStringVerticalAlignment.Top,
                    Opacity = 1,
                    Rotation = 0
                },
                new()
                {
                    ForegroundColour = colour,
                    Font = font,
                    Text = text,
                    HorizontalAlignment = PdfStringHorizontalAlignment.Left,
                    VerticalAlignment = PdfStringVerticalAlignment.Middle,
                    Opacity = 1,
                    Rotation = 45
                },
                new()
                {
                    ForegroundColour = colour,
                    Font = font,
                    Text = text,
                    HorizontalAlignment = PdfStringHorizontalAlignment.Left,
                    VerticalAlignment = PdfStringVerticalAlignment.Bottom,
                    Opacity = 1,
                    Rotation = 0
                }
            };

            return watermarks;
        }

        private static Color ColourFromName(string colour_name)
        {
            // Matching is exact and case-sensitive. Any other name, including "red", "cyan" or
            // null, gives red.
            return colour_name switch
            {
                "Cyan" => Color.Cyan,
                "Black" => Color.Black,
                "Blue" => Color.Blue,
                "Green" => Color.Green,
                "Magenta" => Color.Magenta,
                "White" => Color.White,
                "Yellow" => Color.Yellow,
                _ => Color.Red
            };
        }

    }
}
