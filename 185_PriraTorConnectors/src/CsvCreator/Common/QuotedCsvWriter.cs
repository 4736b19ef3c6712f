/*
 * Wraps every value in double quotes and doubles any inner quotes, so a"b becomes "a""b" and null
 * becomes "".
 */
namespace PriraTor.Connectors.CsvCreator.Common
{
    internal sealed class QuotedCsvWriter : CsvWriter
    {
        protected override string FormatValue(string value)
        {
            var escaped = value?.Replace("\"", "\"\"");

            return "\"" + escaped + "\"";
        }
    }
}
