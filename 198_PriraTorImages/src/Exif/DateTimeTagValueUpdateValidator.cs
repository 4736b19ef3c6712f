using System.Globalization;
using System;
using PriraTor.Images;

namespace PriraTor.Images.Exif
{
    /// <summary>
    /// Checks an existing DateTime tag and, when needed, supplies a UTC ISO 8601 value to write
    /// back.
    /// </summary>
    public class DateTimeTagValueUpdateValidator : ITagValueUpdateValidator<string>
    {
        private DateTime _createdTime;

        public DateTimeTagValueUpdateValidator(DateTime new_value)
        {
            _createdTime = new_value;
        }

        /// <summary>
        /// Computed on each read, so it reflects any time taken over by NeedsUpdating.
        /// </summary>
        public string NewValue => _createdTime.ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'");

        //DateTime
        public ExifTagId TagId => ExifTagId.DateTime;

        //ASCII
        public ExifTagDataType TagDataType => ExifTagDataType.AsciiChar;

        /// <summary>
        /// Call before reading NewValue: it may replace the stored time with the parsed existing
        /// one.
        /// </summary>
        public bool NeedsUpdating(string existing_value)
        {
            //if 'yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'' can be read then the field is up to date and doesn't need writing.
            if (DateTime.TryParseExact(existing_value, "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'", CultureInfo.CurrentCulture, DateTimeStyles.None, out var result))
            {
                // Already in the target format, so no write is needed.
                return false;
            }

            //TryParse will give correct time for any of:
            //2013-07-01T04:41:33.0000000Z
            //2013-07-01 04:41:33.0000
            //2013-07-01 04:41:33
            //2013-07-01 04:41

            //if the time is still not parsable, give it the time of now so it will write a time back
            if (DateTime.TryParse(existing_value, out var parsed_result)
                || DateTime.TryParseExact(existing_value, "yyyy':'MM':'dd HH':'mm", CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed_result)
                || DateTime.TryParseExact(existing_value, DateFormats.Exif, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed_result)
                )
            {
                // Keeps the existing time so that only the format is rewritten; when unparsable
                // the constructor value stays.
                _createdTime = parsed_result;
            }

            return true;
        }
    }
}
