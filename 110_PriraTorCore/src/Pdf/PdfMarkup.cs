/*
 * Stamps text onto the pages of a PDF in place. Apply opens the file for exclusive read and write
 * and builds one watermark template from the font, colour and justification settings. For each
 * target page it resolves placeholders in the text using that page's number, and adds the result
 * as a watermark. The document is then written back through the same stream. Any exception is
 * logged and reported as false.
 */
using PriraTor.Configuration.Models;
using PriraTor.Pdf;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.IO;

namespace PriraTor.Core.Pdf
{
    public class PdfMarkup
    {
        internal static bool Apply(string document_path, int markup_page, string markup_text, string font_name, double font_size, FontStyles font_style, Color fore_colour, MarkupBackColours back_colour, JustificationPositions markup_justification, PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer, ILogger logger)
        {
            try
            {
                // FileShare.None keeps other processes from opening the file while it is read and
                // rewritten through this single stream.
                using var stream = new FileStream(document_path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                var pdf_doc = PdfFactory.LoadMivozaDocument(stream, logger);
                int start_page, end_page;
                // Page 0 means every page; any other value marks only that page, so markup_page 3
                // gives start and end both 3. Numbers are 1-based.
                if (markup_page == 0)
                {
                    start_page = 1;
                    end_page = pdf_doc.Pages.Count;
                }
                else
                {
                    start_page = markup_page;
                    end_page = markup_page;
                }

                var font = new PriraTor.Pdf.Text.PdfFont
                    {
                        Name = font_name,
                        Size = font_size,
                        Bold = (font_style & FontStyles.Bold) == FontStyles.Bold,
                        Italic = (font_style & FontStyles.Italic) == FontStyles.Italic,
                    };

                var watermark = new PdfWatermark
                    {
                        Text = string.Empty,
                        Font = font,
                        BackgroundColour = ConvertMarkupBackColourToSystemDrawingColor(back_colour),
                        ForegroundColour = fore_colour,
                        HorizontalAlignment = PdfStringHorizontalAlignmentFromJustification(markup_justification),
                        VerticalAlignment = PdfStringVerticalAlignmentFromJustification(markup_justification),
                        Opacity = 1.0,
                    };

                for (var page_number = start_page; page_number <= end_page; page_number++)
                {
                    logger.LogDebug("Markup value before replace placeholders = " + markup_text);

                    // Each page gets its own clone carrying a page-number handler for that page,
                    // so the caller's replacer is never given the handler directly.
                    var placeholder_replacer_clone = placeholder_replacer.Clone();
                    placeholder_replacer_clone.Handlers.Add(new Core.Documents.Placeholders.PageNumberPlaceholderHandler(page_number));
                    var placeholder_replaced_markup_text = placeholder_replacer_clone.Replace(markup_text, null);

                    logger.LogDebug("Markup value after replace placeholders = " + placeholder_replaced_markup_text);

                    // Pages whose resolved text is empty get no watermark at all.
                    if (!string.IsNullOrEmpty(placeholder_replaced_markup_text))
                    {
                        // page_number is 1-based while the page list is indexed from 0, so page 1
                        // is Pages[0].
                        var pdf_page = pdf_doc.Pages[page_number - 1];
                        // The with-expression copies the shared template and sets only Text, so
                        // the template keeps its empty text for the next page.
                        var watermark_with_text = watermark with { Text = placeholder_replaced_markup_text };
                        pdf_page.AddWatermark(watermark_with_text);
                    }
                    else
                    {
                        logger.LogDebug("Skipping markup on page - the value is blank");
                    }
                }

                // Save the markup
                logger.LogInformation("Saving changes to pdf document");
                // Truncating first matters when the saved PDF is shorter than the original;
                // without it, the old file's trailing bytes would remain after the new content.
                stream.SetLength(0);
                pdf_doc.Save(stream);

                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            return false;
        }

        /// <summary>
        /// Only White maps to a colour; any other backing gives null for the watermark's background
        /// colour.
        /// </summary>
        private static Color? ConvertMarkupBackColourToSystemDrawingColor(MarkupBackColours input)
        {
            if (input == MarkupBackColours.White)
                return Color.White;
            return null;
        }

        private static PdfStringHorizontalAlignment PdfStringHorizontalAlignmentFromJustification(JustificationPositions justification)
        {
            // Center is tested before Right, so a value with both flags is centred; a value with
            // neither falls back to left.
            if ((justification & JustificationPositions.Center) == JustificationPositions.Center)
                return PdfStringHorizontalAlignment.Center;
            if ((justification & JustificationPositions.Right) == JustificationPositions.Right)
                return PdfStringHorizontalAlignment.Right;
            return PdfStringHorizontalAlignment.Left;
        }

        private static PdfStringVerticalAlignment PdfStringVerticalAlignmentFromJustification(JustificationPositions justification)
        {
            // The same precedence applies vertically: VCenter wins over Bottom, and a value with
            // neither gives top.
            if ((justification & JustificationPositions.VCenter) == JustificationPositions.VCenter)
                return PdfStringVerticalAlignment.Center;
            if ((justification & JustificationPositions.Bottom) == JustificationPositions.Bottom)
                return PdfStringVerticalAlignment.Bottom;
            return PdfStringVerticalAlignment.Top;
        }
    }
}
