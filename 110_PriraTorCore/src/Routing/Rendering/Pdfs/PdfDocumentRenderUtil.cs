/*
 * Maps a route and one of its rules to PDF rendering options: document metadata, bookmarks, page
 * format, image quality, resolution, encryption and linearisation. Page options combine the rule's
 * format and text-searchable flag with the route's density and JPEG quality.
 */
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Kfis.Models;
using PriraTor.Pdf;

namespace PriraTor.Core.Routing.Rendering.Pdfs
{
    public static class PdfDocumentRenderUtil
    {
        public static PdfDocumentRenderOptions PdfDocumentRenderOptionsFromRoute(RouteConfiguration route, RouteRuleConfiguration rule, System.Func<string, string> replace_placeholders, PdfMetadata pdf_metadata)
        {
            var render_options = new PdfDocumentRenderOptions
            {
                Keywords = pdf_metadata.Keywords,
                Author = pdf_metadata.Author,
                Title = pdf_metadata.Title,
                Subject = pdf_metadata.Subject,
                Watermarks = PdfWatermarksFromRoute(route, rule, replace_placeholders),
                Bookmarks = pdf_metadata.Bookmarks?.Select(i => new PdfBookmark { Title = i ,PageNumber = 1}).ToList(),
                PageRenderOptions = PdfPageRenderOptionsFromRoute(route, rule)
            };

            // Encryption is null unless the rule enables protection, and linearisation follows the
            // rule's fast-open flag.
            render_options.EncryptionOptions = PdfEncryptionOptionsFromRoute(route, rule);
            render_options.Linearize = rule.FastOpenPdf;

            return render_options;
        }

        public static PdfPageRenderOptions PdfPageRenderOptionsFromRoute(RouteConfiguration route, RouteRuleConfiguration rule)
        {
            return new PdfPageRenderOptions
            {
                Format = rule.PdfFormat,
                TextSearchable = rule.UseTextSearchablePdf,
                ImageFormat = PdfImageFormatFromRoute(route),
                ResolutionMinimumLimit = new Drawing.Dpi
                {
                    Horizontal = route.OutputDensityH,
                    Vertical = route.OutputDensityV
                },
                ResolutionMaximumLimit = new Drawing.Dpi
                {
                    Horizontal = route.OutputDensityH,
                    Vertical = route.OutputDensityV
                }
            };
        }

        public static PdfImageFormat PdfImageFormatFromRoute(RouteConfiguration route)
        {
            return new PdfImageFormat
            {
                JpegQuality = route.PdfJpegQuality,
            };
        }

        public static PdfSecurityOptions PdfEncryptionOptionsFromRoute(RouteConfiguration route, RouteRuleConfiguration rule)
        {
            // Comparing with != true means that false, and null if the flag is nullable, both give
            // no security options. Both passwords are taken from the rule through an explicit
            // string conversion.
            return rule.UsePdfProtection != true
                ? null
                : new PdfSecurityOptions
                {
                    OwnerPassword = (string)rule.PdfOwnerPassword,
                    UserPassword = (string)rule.PdfUserPassword
                };
        }

        public static System.Collections.Generic.IList<PriraTor.Pdf.PdfWatermark>? PdfWatermarksFromRoute(RouteConfiguration route, RouteRuleConfiguration rule, System.Func<string, string> replace_placeholders)
        {
            return null;
        }
    }
}
