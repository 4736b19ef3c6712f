/*
 * Lets controllers return ScanSettings in a Ricoh scan job format. When content negotiation picks
 * the vendor media type, the formatter maps the settings onto a RicohJobSettings with fixed
 * defaults, wraps it in a RicohJobRequest and writes Newtonsoft JSON to the response. The model
 * classes below use lowercase property names because Newtonsoft writes names as declared, so those
 * names become the JSON keys directly.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using PriraTor.WebApps.Web.API.Models.ScanProfiles;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Formatters;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Web.API.MediaTypeFormatters
{
    public class RicohJsonFormatter : TextOutputFormatter
    {

        public RicohJsonFormatter()
        {
            // The formatter is chosen only when content negotiation matches this media type.
            SupportedMediaTypes.Add("application/vnd.prirator.scan-settings.ricoh+json");

            SupportedEncodings.Add(Encoding.UTF8);
            SupportedEncodings.Add(Encoding.Unicode);
        }

        /// <summary>
        /// Accepts ScanSettings and any subclass of it; other result types are left to other
        /// formatters.
        /// </summary>
        protected override bool CanWriteType(Type type)
        {
            return typeof(ScanSettings).IsAssignableFrom(type);
        }

        public override async Task WriteResponseBodyAsync(OutputFormatterWriteContext context, Encoding selectedEncoding)
        {
            // If the object is not a ScanSettings, null included, nothing is written.
            if (context.Object is ScanSettings settings)
            {
                var jobSettings = new RicohJobSettings(settings);

                var response = context.HttpContext.Response;

                // Serialized with Newtonsoft's default settings, then sent with WriteAsync, which
                // encodes the string as UTF-8.
                var output = JsonConvert.SerializeObject(new RicohJobRequest()
                {
                    jobSetting = jobSettings,
                    validateOnly = false
                });

                await response.WriteAsync(output);
            }
        }
    }

    #region Ricoh API Models
    /// <summary>
    /// Top-level body holding the job settings plus the validateOnly flag, which the formatter
    /// always sets to false.
    /// </summary>
    public class RicohJobRequest
    {
        public bool validateOnly { get; set; }
        public RicohJobSettings jobSetting { get; set; }
    }

    public class RicohJobSettings
    {
        public bool autoCorrectJobSetting { get; set; }
        public string jobMode { get; set; }
        public string originalSide { get; set; }
        public string originalSize { get; set; }
        public string scanColor { get; set; }
        public string scanResolution { get; set; }
        public PdfSetting pdfSetting { get; set; }
        public bool originalPreview { get; set; }
        public string originalOrientation { get; set; }
        public FileSetting fileSetting { get; set; }

        /// <summary>
        /// Starts from a full set of defaults, then overrides only colour, sides and resolution
        /// from the settings; any enum value not listed in a switch keeps its default.
        /// </summary>
        public RicohJobSettings(ScanSettings settings)
        {
            autoCorrectJobSetting = true;
            jobMode = "scan_and_store_temporary";
            originalSide = "one_sided";
            originalSize = "auto";
            scanColor = "auto_color";
            scanResolution = "300";
            pdfSetting = new PdfSetting()
            {
                highCompressionPdf = false,
                pdfA = false
            };
            originalPreview = false;
            originalOrientation = "unreadable";
            fileSetting = new FileSetting()
            {
                fileFormat = "pdf",
                multiPageFormat = true,
                compressionMethodColor = "jpeg",
                compressionMethodMonochrome = "mmr",
                compressionLevel = "level4",
            };

            switch (settings.Colour)
            {
                case ScanSettings.ColourOptions.Auto:
                    scanColor = "auto_color";
                    break;
                case ScanSettings.ColourOptions.BlackAndWhite:
                    scanColor = "monochrome_text";
                    break;
                case ScanSettings.ColourOptions.Colour:
                    scanColor = "color_text_photo";
                    break;
                case ScanSettings.ColourOptions.Greyscale:
                    scanColor = "grayscale";
                    break;
            }

            switch (settings.Duplex)
            {
                case ScanSettings.DuplexOptions.SingleSided:
                    originalSide = "one_sided";
                    break;
                case ScanSettings.DuplexOptions.DoubleSided:
                    originalSide = "top_to_bottom";
                    break;
            }

            // Zero means unset and keeps the 300 default; for example, Dpi 600 gives
            // scanResolution "600".
            if (settings.Dpi != 0)
            {
                scanResolution = settings.Dpi.ToString();
            }
        }
    }

    public class PdfSetting
    {
        public bool highCompressionPdf { get; set; }
        public bool pdfA { get; set; }
    }

    /// <summary>
    /// File output settings; the constructor fixes multi-page PDF output with jpeg colour and mmr
    /// monochrome compression at level4.
    /// </summary>
    public class FileSetting
    {
        public bool multiPageFormat { get; set; }
        public string fileFormat { get; set; }
        public string compressionMethodMonochrome { get; set; }
        public string compressionMethodColor { get; set; }
        public string compressionLevel { get; set; }
    }
    #endregion Ricoh API Models
}
