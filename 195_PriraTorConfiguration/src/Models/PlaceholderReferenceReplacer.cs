using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace PriraTor.Configuration.Models
{
    internal class PlaceholderReferenceReplacer
    {        
        public static string FieldKeyPattern { get; } = "[Ff]";
        public static string GroupKeyPattern { get; } = "[HhGg]";

        private readonly IReadOnlyList<int> _referenceMap;
        private readonly string _placeholderPattern;        
        /// <summary>
        /// Matches <<xN ......>> so that xN (and everything else) can be removed where field reference is removed. Ex. for {abc <<f1 test>> def} .Replace("<<f1 test>>", string.Empty)
        /// </summary>
        private readonly string _removePlaceholderInnerPattern;
        private readonly ILogger _logger;

        public PlaceholderReferenceReplacer(string placeholder_key_pattern, IList<int> changed_indexes, IReadOnlyList<int> reference_map, ILogger logger)
        {
            // Only the changed numbers are matched, so untouched references are left as they are;
            // numbers are 1-based, e.g. changed index 2 matches f3.
            _placeholderPattern = @"\b(" + placeholder_key_pattern + @")(" + String.Join("|", changed_indexes.Select(ci => (ci + 1).ToString())) + @")\b";

            // a list of changed items that actually has a mapping removed in the new list
            var removedItemReferences = changed_indexes.Where(ci => reference_map[ci] == -1).ToList();
            // Empty string means no references need removing, which the removing overload checks
            // before building its pattern.
            _removePlaceholderInnerPattern = removedItemReferences.Any() ?

                // e.g. for "{abc <<f3 test>> gef}" it will replace the tag with an empty string "{abc  gef}" if f3 is removed
                "<<(" + placeholder_key_pattern + @")(" + string.Join("|", removedItemReferences.Select(ci => (ci + 1).ToString())) + @")\b" + @"[^>]*>>"
                :
                string.Empty;


            _referenceMap = reference_map ?? throw new ArgumentNullException(nameof(reference_map));
            _logger = logger;
        }

        public int ReplaceIndexReference(int value)
        {
            // Out-of-range or negative indexes return -1; only out-of-range non-negative ones are
            // logged.
            if (value > -1 && value < _referenceMap.Count)
            {
                return _referenceMap[value];
            }
            else
            {
                if (value > -1)
                {
                    _logger.LogWarning($"Unable to remap reference to field #{value}, index is out of range. FieldCount={_referenceMap.Count}");
                }                
            }

            return -1;
        }

        /// <summary>
        /// Number references are 1-based: 3 maps index 2, and a missing mapping gives -1+1 = 0.
        /// </summary>
        public int ReplaceNumberReference(int value)
        {
            var index = ReplaceIndexReference(value - 1);
            return index + 1;
        }

        public string ReplacePlaceholderReferences(string value)
        {
            if (string.IsNullOrEmpty(value) || !value.Contains("<<"))
            {
                return value;
            }

            var newValue = Regex.Replace(value, @"<<[^>]+>>", ReplaceUpdatedPlaceholders);            

            return newValue;
        }

        /// <summary>
        /// In-place edit of non-null items in the dictionary (keys are not changed, use the IList overload for changing keys)
        /// </summary>
        /// <param name="values"></param>
        public void ReplacePlaceholderReferences(IDictionary<string, string> values)
        {
            // Keys are copied to an array first because assigning values while enumerating Keys
            // would invalidate the enumerator.
            if (values?.Any() == true)
            {
                foreach (var key in values.Keys.ToArray())
                {
                    values[key] = ReplacePlaceholderReferences(values[key]);
                }
            }
        }

        /// <summary>
        /// In-place edit of non-null items in the list
        /// </summary>
        /// <param name="values"></param>
        public void ReplacePlaceholderReferences(IList<string> values)
        {            
            for (int i = 0; i < values.Count; i++)
            {
                values[i] = ReplacePlaceholderReferences(values[i]);
            }
        }

        /// <summary>
        /// Remove field references taking into account where they are they are surrounded by quoted characters and field separators.
        /// For example, if "{abc {<<f2 test>>} def}" and f2 is removed will result in "{abc {} def}" instead of "{abc {"" def}"
        /// </summary>
        /// <param name="value"></param>
        /// <param name="quote_char">The fields are quoted?</param>
        /// <param name="field_separator">The string separator between fields</param>
        /// <returns></returns>
        public string ReplacePlaceholderReferencesRemovingDeleted(string value, string quote_char, string field_separator)
        {
            if (string.IsNullOrEmpty(value) || !value.Contains("<<"))
            {
                return value;
            }
            
            if (!string.IsNullOrEmpty(_removePlaceholderInnerPattern))
            {
                var removeInnerPattern = _removePlaceholderInnerPattern;
                if (!string.IsNullOrEmpty(quote_char))
                {
                    // quote_char and field_separator are inserted into the pattern as raw regex,
                    // so characters with regex meaning must be escaped by the caller.
                    removeInnerPattern = $@"({quote_char})?" + removeInnerPattern + $@"({quote_char})?";
                }
                if (!string.IsNullOrEmpty(field_separator))
                {
                    // Alternation tries the leading separator, then the trailing one, then the tag
                    // alone, so one adjacent separator is removed with the deleted tag.
                    removeInnerPattern = $@"{field_separator}" + removeInnerPattern + $@"|" 
                        + removeInnerPattern + $@"{field_separator}" + "|" 
                        + removeInnerPattern;
                }


                value = Regex.Replace(value, removeInnerPattern, string.Empty);
            } 

            // replace all left over placeholders
            var newValue = Regex.Replace(value, @"<<[^>]+>>", ReplaceUpdatedPlaceholders);

            return newValue;
        }

        private string ReplaceUpdatedPlaceholders(Match m)
        {
            return Regex.Replace(m.Value, _placeholderPattern, ReplaceUpdatedPlaceholder);
        }

        /// <summary>
        /// Only called for numbers built from changed_indexes, so the index is within
        /// reference_map.
        /// </summary>
        private string ReplaceUpdatedPlaceholder(Match m)
        {
            var oldIndex = int.Parse(m.Groups[2].Value) - 1;

            var newIndex = _referenceMap[oldIndex];

            if (newIndex <= -1)
            {
                // Deleted references are kept visibly as "(Deleted fN)" rather than dropped.
                return $"(Deleted {m.Value})";
            }

            var newValue = String.Format("{0}{1}", m.Groups[1].Value, newIndex + 1);
            return newValue;
        }
    }
}
