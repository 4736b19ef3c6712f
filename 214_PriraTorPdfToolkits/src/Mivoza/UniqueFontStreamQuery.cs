/*
 * Counts the distinct font-related streams used across every page of a document and totals their
 * lengths. Query walks each page's Resources and Font dictionaries. For each font it collects the
 * FontFile2 streams found through its descendant fonts' descriptors, plus its ToUnicode stream.
 * Entries are then deduplicated by the stream's original object number, so a stream shared by
 * several pages or fonts counts once. A page with no Resources or Font dictionary contributes
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace PriraTor.Pdf.Toolkits.Mivoza
{
    internal class UniqueFontStreamQuery
    {
        private readonly PdfDocument _document;

        public UniqueFontStreamQuery(PdfDocument document)
        {
            _document = document;
        }

        public (int FontCount, int StreamLength) Query()
        {
            // Distinct keeps the first entry per object number. Example: two pages both
            // referencing object 12 (length 5000), plus object 20 (length 3000), give (2, 8000).
            var distinct_font_streams = _document.Pages.SelectMany(GetFontStreamInfoFromPage).Distinct(new FontStreamInfoObjectNumberComparer()).ToArray();
            return (distinct_font_streams.Length, distinct_font_streams.Sum(f => f.StreamLength));
        }

        private static IList<FontStreamInfo> GetFontStreamInfoFromPage(PdfPage page)
        {
            // The as-casts turn a missing or non-dictionary entry into null, which
            // GetFontStreamInfoFromFonts answers with an empty list.
            var resources = page.Page.CosDictionary[PdfNames.Resources] as PdfCosDictionary;
            var fonts = resources?[PdfNames.Font] as PdfCosDictionary;

            return GetFontStreamInfoFromFonts(fonts);
        }

        private static IList<FontStreamInfo> GetFontStreamInfoFromFonts(PdfCosDictionary? fonts)
        {
            var font_stream_infos = new List<FontStreamInfo>();

            if (fonts == null)
            {
                return font_stream_infos;
            }

            foreach (var font_name in fonts.Keys)
            {
                var font = fonts[font_name] as PdfCosDictionary;

                IList<FontStreamInfo> single_font_stream_infos = GetFontStreamInfoFromFont(font);
                font_stream_infos.AddRange(single_font_stream_infos);
            }

            return font_stream_infos;
        }

        private static IList<FontStreamInfo> GetFontStreamInfoFromFont(PdfCosDictionary? font)
        {
            var font_stream_info = new List<FontStreamInfo>();

            // Per the PDF standard, a DescendantFonts array belongs to Type0 fonts. Fonts without
            // one contribute at most their ToUnicode stream.
            if (font[PdfNames.DescendantFonts] is PdfCosArray descendant_fonts)
            {
                font_stream_info.AddRange(GetFontStreamInfoFromDescendantFonts(descendant_fonts));
            }

            if (font[PdfNames.ToUnicode] is PdfCosStream to_unicode_stream)
            {
                font_stream_info.Add(FontStreamInfoFromCosStream(to_unicode_stream));
            }

            return font_stream_info;
        }

        private static IList<FontStreamInfo> GetFontStreamInfoFromDescendantFonts(PdfCosArray? descendant_fonts)
        {
            var info = new List<FontStreamInfo>();

            for (int n = 0; n < descendant_fonts.Length; n++)
            {
                var font = descendant_fonts[n] as PdfCosDictionary;

                // Descendants whose descriptor has no FontFile2 stream are skipped; other font
                // file keys are not examined.
                if (GetFontStreamInfoFromDescendantFont(font) is { } font_stream_info)
                {
                    info.Add(font_stream_info);
                }
            }

            return info;
        }

        private static FontStreamInfo? GetFontStreamInfoFromDescendantFont(PdfCosDictionary? descendant_font)
        {
            PdfCosDictionary? font_descriptor = descendant_font[PdfNames.FontDescriptor] as PdfCosDictionary;
            PdfCosStream? stream = font_descriptor[PdfNames.FontFile2] as PdfCosStream;

            return stream is null ? null : FontStreamInfoFromCosStream(stream);
        }

        private static FontStreamInfo FontStreamInfoFromCosStream(PdfCosStream? cos_stream)
        {
            // The original object number serves as the identity used for deduplication, paired
            // with the length of the stream data.
            return new FontStreamInfo(cos_stream.OriginalObjectNumber, cos_stream.Stream.Length);
        }

        private record FontStreamInfo(long ObjectNumber, int StreamLength);

        private class FontStreamInfoObjectNumberComparer : IEqualityComparer<FontStreamInfo>
        {
            /// <summary>
            /// Entries match on object number alone and ignore length. Two null entries compare
            /// equal.
            /// </summary>
            public bool Equals(FontStreamInfo? x, FontStreamInfo? y) => x?.ObjectNumber == y?.ObjectNumber;

            /// <summary>
            /// The hash uses only the object number, which keeps it consistent with Equals.
            /// </summary>
            public int GetHashCode(FontStreamInfo obj) => obj.ObjectNumber.GetHashCode();
        }
    }
}
