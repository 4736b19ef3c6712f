/*
 * Formats values for placeholders that carry an argument in parentheses: a date pattern, a number
 * format, a path part or a byte unit. Each Replace method first calls ExtractFormat to cut the
 * argument from between a caller-supplied prefix and suffix, then applies it to the value and
 * wraps the text in a ReplaceResult. Date and path formatting errors are rethrown as
 * PlaceholderSyntaxException with the original as inner exception, while an unknown byte unit
 * falls back to the plain byte count rather than throwing.
 */
using PriraTor.DateAndTime;
using PriraTor.Environment;
using System;
namespace PriraTor.Placeholders
{
    public static class PlaceholderFormatter
    {
        /// <summary>
        /// Extracts a format from a formatted placeholder given it's prefix and suffix
        /// </summary>
        /// <remarks>
        /// Example: <<DATE(dd-mm-yyyy)>> with placeholder_prefix as DATE( and placeholder_suffix as ) would return "dd-mm-yyyy"
        /// </remarks>
        /// <returns>The format contained within the formatted_placeholder string</returns>
        /// <exception cref="PlaceholderSyntaxException">If the prefix and suffix don't exist on the placeholder String</exception>
        public static string ExtractFormat(string formatted_placeholder, string placeholder_prefix, string placeholder_suffix)
        {
            // Length left for the argument once prefix and suffix are removed; a negative value
            // means the text cannot hold both. Example: "DATE(dd-mm-yyyy)" is 16 characters, minus
            // "DATE(" (5) and ")" (1), gives 10, and the substring from index 5 is "dd-mm-yyyy".
            var dv_length = formatted_placeholder.Length - (placeholder_prefix.Length + placeholder_suffix.Length);
            // Only the suffix is compared; the prefix is skipped by its length alone.
            if (dv_length >= 0 && formatted_placeholder.EndsWith(placeholder_suffix))
            {
                return formatted_placeholder.Substring(placeholder_prefix.Length, dv_length);
            }

            throw new PlaceholderSyntaxException("Syntax error extracting the format of placeholder value '" + formatted_placeholder + "'");
        }

        /// <summary>
        /// Replaces and formats a DateTime placeholder, example <<DATE(dd-mm-yyyy)>>
        /// </summary>
        public static ReplaceResult ReplaceFormattedDatePlaceholder(DateTime date_value, string formatted_placeholder, string placeholder_prefix, string placeholder_suffix)
        {
            var date_format = ExtractFormat(formatted_placeholder, placeholder_prefix, placeholder_suffix);

            date_format = DateUtil.DateFormatToNative(date_format);

            // An invalid pattern makes DateTime.ToString throw, and the catch rewraps it so
            // callers see the placeholder text and the converted pattern in one message.
            try
            {
                return new ReplaceResult { Value = date_value.ToString(date_format) };
            }
            catch (Exception ex)
            {
                throw new PlaceholderSyntaxException($"Syntax error applying the date format '{date_format}' from placeholder '{formatted_placeholder}' - Conversion error {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Replaces and formats a Long placeholder, example <<SCANNEDPAGECOUNT(#,###)>>
        /// </summary>
        public static ReplaceResult ReplaceFormattedLongPlaceholder(int long_value, string formatted_placeholder, string placeholder_prefix, string placeholder_suffix)
        {
            var format = ExtractFormat(formatted_placeholder, placeholder_prefix, placeholder_suffix);
            // There is no try/catch here, so an exception from ToString with a bad format reaches
            // the caller unwrapped, unlike the date and path methods.
            return new ReplaceResult { Value = long_value.ToString(format) };
        }

        /// <summary>
        /// Replaces and formats a File path placeholder, example "IMAGE(-EXT)"
        /// </summary>
        public static ReplaceResult ReplaceFormattedFilePathPlaceholder(
            string file_path,
            string formatted_placeholder,
            string placeholder_prefix,
            string placeholder_suffix)
        {
            var format = ExtractFormat(formatted_placeholder, placeholder_prefix, placeholder_suffix);

            try
            {
                // Format throws a plain Exception for an argument such as "FOO", which the catch
                // turns into a PlaceholderSyntaxException naming the placeholder.
                return new ReplaceResult { Value = FilePlaceholderFormatter.Format(file_path, format) };
            }
            catch (Exception ex)
            {
                throw new PlaceholderSyntaxException($"Syntax error applying the file format '{format}' from placeholder '{formatted_placeholder}' - Conversion error {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Replaces and formats a byte placeholder, example "DOCUMENTSIZE(KB)"
        /// </summary>
        public static ReplaceResult ReplaceFormattedBytePlaceholder(long bytes,
            string formatted_placeholder,
            string placeholder_prefix,
            string placeholder_suffix)
        {
            var format = ExtractFormat(formatted_placeholder, placeholder_prefix, placeholder_suffix);
            ByteFormats byte_format;
            // Units are compared in lower case, so "KB", "Kb" and "kb" all select kilobytes; each
            // unit also accepts its single letter and its singular and plural words.
            switch (format.ToLower())
            {
                case "byte":
                case "bytes":
                case "b":
                    byte_format = ByteFormats.B;
                    break;
                case "kb":
                case "kilobyte":
                case "kilobytes":
                case "k":
                    byte_format = ByteFormats.KB;
                    break;
                case "mb":
                case "megabyte":
                case "megabytes":
                case "m":
                    byte_format = ByteFormats.MB;
                    break;
                case "gb":
                case "gigabyte":
                case "gigabytes":
                case "g":
                    byte_format = ByteFormats.GB;
                    break;
                case "tb":
                case "terabyte":
                case "teraabytes":
                case "terabytes":
                case "t":
                    byte_format = ByteFormats.TB;
                    break;
                case "auto":
                case "a":
                    byte_format = ByteFormats.Automatic;
                    break;
                default:
                    // An unrecognised unit such as "XB" does not throw; 2048 bytes simply becomes
                    // "2048" with no grouping.
                    return new ReplaceResult { Value = bytes.ToString() };
            }
            // The chosen unit is passed on together with two number formats, one whole-number and
            // one with a single decimal place.
            return new ReplaceResult { Value = ByteFormatter.FormatValue(bytes, byte_format, "#,##0", "#,##0.0") };
        }
    }
}
