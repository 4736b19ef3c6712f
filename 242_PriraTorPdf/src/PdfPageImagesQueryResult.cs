/*
 * Collects the per-image results for one page and summarises them as an image count, the highest
 * colour type, the summed page coverage and a suggested resolution.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Drawing;

namespace PriraTor.Pdf
{
    public class PdfPageImagesQueryResult
    {
        private readonly List<PdfImageQueryResult> _imageQueryResults;

        public PdfPageImagesQueryResult()
        {
            _imageQueryResults = new List<PdfImageQueryResult>();
        }

        public void AddImageResult(PdfImageQueryResult result)
        {
            _imageQueryResults.Add(result);
        }

        public int ImageCount => _imageQueryResults.Count;
        /// <summary>
        /// With no images this yields Bitonal; otherwise the image with the largest enum value
        /// wins.
        /// </summary>
        public PdfColourTypes MaxColourType => _imageQueryResults.Select(r => r.ColourType).DefaultIfEmpty(PdfColourTypes.Bitonal).Max();
        /// <summary>
        /// This sums fractions, so several images can add up to more than 1, and no images gives 0.
        /// </summary>
        public double PercentOfPageArea => _imageQueryResults.Sum(r => r.PercentOfPageArea);
        public Dpi SuggestedDpi
        {
            get
            {
                // Each axis takes its own maximum, so the result can mix values from different
                // images. With no images the result is built from Dpi(0).
                var suggestions = _imageQueryResults
                    .Select(LimitHighDpiOnTinyImages)
                    .DefaultIfEmpty(new Dpi(0))
                    .ToArray();
                return new Dpi
                {
                    Horizontal = suggestions.Max(d => d.Horizontal),
                    Vertical = suggestions.Max(d => d.Vertical)
                };
            }
        }

        private static Dpi LimitHighDpiOnTinyImages(PdfImageQueryResult image_query_result)
        {
            // An image covering less than 5% of the page is capped with Dpi.Min against Dpi(300);
            // for example, a 600 dpi image covering 0.02 of the page is limited this way.
            if (image_query_result.PercentOfPageArea >= 0.05)
                return image_query_result.Dpi;

            return Dpi.Min(image_query_result.Dpi, new Dpi(300));
        }
    }
}
