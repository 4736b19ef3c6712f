/*
 * Reads text in a delimited lookup format and returns its first row as an object of string
 * properties. In this format, rows are separated by "##", fields by "||", and each field is a
 * name=value pair with '~' as the escape character. Execute passes the input's text to
 * LookupDataFormatter.Parse. Parse splits rows and fields, then hands each field to
 * SplitStringWithEscaping to separate the name from the value. FormatNameAndValue builds a single
 * pair in the same format, escaping the characters the parser splits on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class KfiFormatDeserialiserMethod : IFilterMethod
{
    public string Name => "kfiDeserialise";

    /// <summary>
    /// Walks the text once, collecting characters into a token until an unescaped delimiter; an
    /// escape character makes the next character literal. A delimiter as the last character adds a
    /// trailing empty token, so "a=" gives ["a", ""] and "a~=b=c" gives ["a=b", "c"]. Null or empty
    /// input returns null, not an empty list.
    /// </summary>
    public static IEnumerable<string> SplitStringWithEscaping(string input, char delimiter, char escape_char)
    {
        if (string.IsNullOrEmpty(input))
        {
            return null;
        }

        var tokens = new List<string>();
        var input_index = 0;
        while (input_index < input.Length)
        {
            var current = "";

            var delimiterFound = false;

            while (input_index < input.Length && !delimiterFound)
            {
                var ch = input[input_index++];

                if (ch == escape_char)
                {
                    if (input_index < input.Length)
                    {
                        ch = input[input_index++];

                        current += ch == delimiter || ch == escape_char
                            ? ch
                            : ch;
                    }
                    else if (ch == delimiter)
                    {
                        delimiterFound = true;
                    }
                }
                else if (ch == delimiter)
                {
                    delimiterFound = true;

                }
                else
                {
                    current += ch;
                }
            }

            tokens.Add(current);

            if (delimiterFound && input_index >= input.Length)
            {
                tokens.Add("");
            }
        }

        return tokens;
    }

    internal static class LookupDataFormatter
    {
        public const string ROW_DELIMITER = "##";
        public const string FIELD_DELIMITER = "||";
        public const char VALUE_DELIMITER = '=';
        public const char ESCAPE_CHARACTER = '~';

        public static string FormatNameAndValue(string name, string value)
        {
            return EscapeNameOrValue(name) + "=" + EscapeNameOrValue(value);
        }

        /// <summary>
        /// Rows and fields are split with RemoveEmptyEntries, so empty rows or fields, as in
        /// "####", are dropped. Each field must give exactly two tokens with a non-empty name: "a"
        /// gives one token and "=b" gives an empty name, and both throw. A duplicate name in one
        /// row throws from Dictionary.Add. Rows are yielded lazily, so these errors surface only
        /// while the result is enumerated.
        /// </summary>
        public static IEnumerable<Dictionary<string, string>> Parse(string input_value)
        {
            var rows = input_value.Split(new string[] { ROW_DELIMITER }, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (var row in rows)
            {
                var fields = row.Split(new string[] { FIELD_DELIMITER }, System.StringSplitOptions.RemoveEmptyEntries);

                var dict = new Dictionary<string, string>();

                foreach (var field in fields)
                {
                    var values = SplitStringWithEscaping(field, VALUE_DELIMITER, ESCAPE_CHARACTER);
                    if (values.Count() != 2)
                    {
                        throw new Exception("Lookup data is malformed. Reason=Field name and value pair is missing value part");
                    }
                    var name = values.First();
                    if (string.IsNullOrEmpty(name))
                    {
                        throw new Exception("Lookup data is malformed. Reason=Field name is missing");
                    }
                    dict.Add(name, values.Last());
                }

                yield return dict;
            }
        }

        /// <summary>
        /// Prefixes '#', '|', '=' and '~' with '~', so "a=b" becomes "a~=b"; null or empty text is
        /// returned as it is.
        /// </summary>
        private static string EscapeNameOrValue(string input_value)
        {
            if (string.IsNullOrEmpty(input_value))
            {
                return input_value;
            }

            var sb = new StringBuilder();

            foreach (var c in input_value)
            {
                switch (c)
                {
                case '#':
                case '|':
                case VALUE_DELIMITER:
                case ESCAPE_CHARACTER:
                    sb.Append(ESCAPE_CHARACTER);
                    break;
                }
                sb.Append(c);
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Input that is not an object primitive is passed through unchanged.
    /// </summary>
    public Task<IFilterData> Execute(IFilterData input = default, params IFilterData[] args)
    {
        if (input is not IFilterPrimitive<object> primitive)
        {
            return Task.FromResult(input);
        }

        var lookupData = LookupDataFormatter.Parse(primitive.Value.ToString());

        const string name = "value";

        // FirstOrDefault stops the lazy Parse after the first row, so fields in later rows are
        // never checked. When there are no rows, values is null.
        var values = lookupData.FirstOrDefault()?.Select(pair =>
            new FilterPrimitive<string>(pair.Key, pair.Value));

        return Task.FromResult( (IFilterData)new FilterObjectData ( name, values ) );
    }
}
