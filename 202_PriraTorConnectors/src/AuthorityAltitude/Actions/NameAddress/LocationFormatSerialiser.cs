using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress
{
    /// <summary>
    /// Serialise the NAR location type and field pairs to/from the PriraTor setting value
    /// </summary>
    internal sealed class LocationFormatSerialiser
    {
        public const string DELIMITER = "||";

        /// <summary>
        /// Serialise the type and field pairs
        /// </summary>
        public string Serialise(IEnumerable<LocationFieldConfiguration> fields)
        {
            var sb = new StringBuilder();
            foreach (var field in fields)
            {
                // The delimiter goes only between pairs, so the output has no leading or trailing
                // "||".
                if (sb.Length > 0)
                {
                    sb.Append(DELIMITER);
                }

                sb.Append(field.TrimFieldName);
                sb.Append(DELIMITER);
                sb.Append(field.ValueFormat);
            }

            return sb.ToString();
        }

        private static IDictionary<string, string> ConvertToDictionary(IEnumerable<LocationFieldConfiguration> fields)
        {
            // This throws when a field name appears twice.
            return fields.ToDictionary(field => field.TrimFieldName, field => field.ValueFormat);
        }

        /// <summary>
        /// Pass in a string which is a set of name-value pairs delimited by "||" e.g. Surname||[FamilyName]||GivenNames||[GivenName1] [GivenName2]
        /// </summary>
        /// <param name="input">The delimited name-value pairs</param>
        public IEnumerable<LocationFieldConfiguration> Deserialise(string input)
        {
            // An empty or null value gives an empty list, so the editor opens with no fields.
            if (string.IsNullOrEmpty(input))
            {
                return Array.Empty<LocationFieldConfiguration>();
            }

            var pairs = input.Split(new[] { DELIMITER }, StringSplitOptions.None);
            // An odd count means a name has no value format, or a value contains "||".
            if (pairs.Length % 2 != 0)
            {
                throw new ArgumentException("Location format contains unexpected number of pairs");
            }

            var list = new List<LocationFieldConfiguration>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                var targetFieldName = pairs[i];
                var targetFieldValue = pairs[i + 1];
                list.Add(new LocationFieldConfiguration(targetFieldName, targetFieldValue));
            }

            return list;
         }
    }
}
