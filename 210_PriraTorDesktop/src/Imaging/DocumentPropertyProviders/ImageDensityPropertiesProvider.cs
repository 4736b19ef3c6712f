using PriraTor.Core.Documents.DocumentPropertyProviders;
using PriraTor.Documents;
using PriraTor.Core.Documents.Imaging;

namespace PriraTor.Desktop.Imaging.DocumentPropertyProviders
{
    /// <summary>
    /// The white and black pixel shares of one page for the document properties: the whole page, and the blank page
    /// and separator page tests where they ran. The details are asked for only when the properties are shown (their
    /// measuring may be slow).
    /// </summary>
    internal class ImageDensityPropertiesProvider : IDocumentPropertiesProvider
    {
        private readonly Func<Task<ImageDensityDetails>> _densityDetails;
        private readonly ILogger _logger;

        public ImageDensityPropertiesProvider(Func<Task<ImageDensityDetails>> density_details, ILogger logger)
        {
            _densityDetails = density_details;
            _logger = logger;
        }

        public async Task<List<DocumentProperty>> GetProperties()
        {
            var properties = new List<DocumentProperty>();
            try
            {
                var details = await _densityDetails();
                AddResult(properties, "Page", details?.FullPageTestResult);
                AddResult(properties, "Blank Page Test", details?.BlankPageTestResult);
                AddResult(properties, "Separator Page Test", details?.SeparatorPageTestResult);
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Unable to measure the page density: {error}", ex.Message);
            }
            return properties;
        }

        // A test that did not run adds nothing.
        private static void AddResult(List<DocumentProperty> properties, string name, ImageDensityResult? result)
        {
            if (result == null || result.SearchAreaTotalPixels <= 0)
            {
                return;
            }

            var white_percent = 100.0 * result.WhitePixels / result.SearchAreaTotalPixels;
            var black_percent = 100.0 * result.BlackPixels / result.SearchAreaTotalPixels;
            properties.Add(new DocumentProperty { Name = $"{name} White", Value = $"{white_percent:0.##}%" });
            properties.Add(new DocumentProperty { Name = $"{name} Black", Value = $"{black_percent:0.##}%" });
            if (result.ThresholdLimit < 1000)
            {
                properties.Add(new DocumentProperty { Name = $"{name} Limit", Value = $"{result.ThresholdLimit:0.##}% ({(result.WithinThreshold ? "within" : "outside")})" });
            }
        }
    }
}
