/*
 * Splits an upload field whose name has the form "Line[n]: name" into a line number, a bare field
 * name and the field's value, so each value can be tied to its line. IsLineField only tests a name
 * against the pattern, while the constructor runs SplitName.
 */
using System.Text.RegularExpressions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.MyobAccountRight.Shared.Upload
{
    internal class LineUploadField
    {
        /// <summary>
        /// Regular expression used to parse line numbers from field names.
        /// Pattern: Line[{index}]: {field_name}
        /// Examples: "Line: Account", "Line[2]: Amount"
        /// </summary>
        /// <seealso cref="MyobAccountRight.Shared.Upload.PurchaseBillUploadProviderBase.LineFieldNames"/>
        private static readonly Regex _lineFieldNameRegex = new(
            "^Line(\\[(?<line>[0-9]+)\\])?: *(?<name>.+)$",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public LineUploadField(ITargetField field)
        {
            SplitName(field.Name, out var line_num, out var line_field);
            LineNo = line_num;
            Name = line_field;
            Value = field.Value;
        }

        public int LineNo { get; }

        public string Name { get; }

        public string Value { get; }

        public static bool IsLineField(ITargetField field)
        {
            return IsLineField(field.Name);
        }

        public static bool IsLineField(string field_name)
        {
            return _lineFieldNameRegex.IsMatch(field_name);
        }

        public static void SplitName(string field_name, out int line_number, out string line_field)
        {
            // For "Line[2]: Amount" the groups yield "2" and "Amount". IgnoreCase also lets
            // "line[2]: amount" match, and the " *" consumes any spaces after the colon.
            var match = _lineFieldNameRegex.Match(field_name);
            // The line group's Value is empty when the name has no [n] part, as in "Line:
            // Account". That empty string is then passed to the converter with 1 as its second
            // argument.
            var num = match.Groups["line"]?.Value;
            line_number = StringConverter.ForceConvertToInteger(num, 1);
            // A name that does not match the pattern at all leaves line_field empty, so
            // IsLineField is the check that separates line fields from others.
            line_field = match.Groups["name"].Value;
        }
    }
}
