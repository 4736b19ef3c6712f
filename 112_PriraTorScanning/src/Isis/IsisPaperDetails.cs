/*
 * Turns a paper-size name into paper details by splitting it at hyphens. The text before the first
 * hyphen, with any "(ISO)" marker removed, gives the short name and the standard size looked up
 * from it. The text after the first hyphen, if present, is searched for explicit width, length and
 * units. Any text after a second hyphen is ignored.
 */
namespace PriraTor.Scanning.Isis
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    using PriraTor.Drawing;
    using Microsoft.Extensions.Logging;

    internal sealed class IsisPaperDetails : PaperDetails
    {
        /// <summary>
        /// Matches a width, an optional unit that is ignored, an "x", a length and a required
        /// trailing unit. For example, "8.5 x 11 in" gives width 8.5 and length 11 in inches. The
        /// trailing unit applies to both numbers. The match is not anchored, so text around it is
        /// allowed.
        /// </summary>
        private const string DIMENSIONS_REGEX = @"(?<width>\d+([,.]\d+)?) ?(mm|cm|in)? ?x *(?<length>\d+([,.]\d+)?) ?(?<units>mm|cm|in)";

        /// <summary>
        /// The name without the "(ISO)" marker and surrounding spaces. It is also the key used to
        /// look up PaperSize.
        /// </summary>
        public string ShortName { get; private set; } = string.Empty;

        /// <summary>
        /// Instances are created only through ParseName.
        /// </summary>
        private IsisPaperDetails()
        {
        }

        public static IsisPaperDetails ParseName(string paper_size_name, ILogger logger)
        {
            // A null name becomes a single empty part, so ElementAt(0) always succeeds and the
            // short name is empty.
            var parts = paper_size_name?.Split('-') ?? new[] { string.Empty };
            var instance = new IsisPaperDetails();
            instance.PaperName = paper_size_name ?? string.Empty;
            // For example, "A4 (ISO) - 210 x 297 mm" gives the short name "A4".
            instance.ShortName = FormatShortName(parts.ElementAt(0));
            instance.PaperSize = StandardPaperSizes.GetPaperSizeFromName(instance.ShortName);

            // With no hyphen, SizeUnit, PaperWidth and PaperLength are left as they were, and only
            // PaperSize is set.
            if (parts.Count() > 1)
            {
                ExtractDimensions(instance, parts.ElementAt(1), logger);
            }

            return instance;
        }

        private static string FormatShortName(string short_name)
        {
            // Removes "(ISO)" together with any spaces next to it, wherever it appears in the
            // text.
            short_name = Regex.Replace(short_name, @" *\(ISO\) *", string.Empty);
            return short_name.Trim();
        }

        private static void ExtractDimensions(
            IsisPaperDetails paper_details, string dimensions, ILogger logger)
        {
            try
            {
                // If nothing matches, the details are left unchanged and nothing is logged.
                var match = Regex.Match(dimensions, DIMENSIONS_REGEX, RegexOptions.IgnoreCase);

                if (match.Success)
                {
                    // A comma is read as the decimal separator whatever the locale, so "8,5"
                    // reads as 8.5. A parse failure is caught below and leaves the size
                    // unset.
                    var width = decimal.Parse(match.Groups["width"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
                    var height = decimal.Parse(match.Groups["length"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
                    var units = PaperSizeUnits.Inches;

                    if (match.Groups["units"].Success)
                    {
                        // The units are lowercased, so "MM", "Cm" and "IN" are all accepted.
                        switch (match.Groups["units"].Value.ToLowerInvariant())
                        {
                            case "cm":
                                // Centimetres are stored as millimetres. For example, "21 x 29.7
                                // cm" becomes 210 x 297 with units set to Millimeters.
                                width *= 10M;
                                height *= 10M;

                                units = PaperSizeUnits.Millimeters;
                                break;

                            case "in":
                                units = PaperSizeUnits.Inches;
                                break;

                            case "mm":
                                units = PaperSizeUnits.Millimeters;
                                break;
                        }
                    }

                    // All three values are set together, and only after both numbers have parsed,
                    // so a failure never leaves a partial size.
                    paper_details.SizeUnit = units;
                    paper_details.PaperWidth = width;
                    paper_details.PaperLength = height;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged at debug level and are not thrown, so the caller still
                // gets a usable instance.
                logger.LogDebug("Error: " + ex.Message);
            }
        }
    }
}
