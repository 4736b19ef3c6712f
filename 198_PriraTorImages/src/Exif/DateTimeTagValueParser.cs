/*
 * Parses a date and time tag value. It tries the UTC ISO form first, then general parsing, then
 * two fixed formats, and returns null when none matches.
 */
using System;
using System.Globalization;

namespace PriraTor.Images.Exif
{
    public class DateTimeTagValueParser : IDateTimeTagValueParser
    {
        public DateTime? Parse(string value)
        {
            DateTime result;

            //ToLocalTime needed because of the Z (Zulu) format specifier
            // http://en.wikipedia.org/wiki/ISO_8601
            if (DateTime.TryParseExact(value, "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'", CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
            {
                return result.ToLocalTime();
            }

            // General parsing runs before the fixed formats, so a value it accepts never reaches
            // the Exif or RightFax patterns.
            if (DateTime.TryParse(value, out result) || DateTime.TryParseExact(value, new[] { DateFormats.Exif, DateFormats.RightFax }, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
            {
                return result;
            }

            return null;
        }
    }
}
