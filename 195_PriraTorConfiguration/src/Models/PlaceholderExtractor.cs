/*
 * Finds numbered references inside << >> placeholders and yields them as zero-based indexes. Text
 * is scanned in two passes, first for whole placeholders and then, within each, for the key
 * followed by digits; the factory methods pick the key, for example F for fields or GI for grid
 * input columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace PriraTor.Configuration.Models
{
    internal class PlaceholderExtractor
    {                
        // anchor to placeholders to avoid problems with filename (   the inbib/<<f2>>/pdf_<<UID$>> or \\file\server$\folder\<<f2>>\... )
        private readonly static Regex _anyPlaceholder = new Regex("<<[^>]+>>", RegexOptions.Compiled);
        private readonly Regex _pattern;

        public PlaceholderExtractor(string placeholder_key_pattern)
        {
            // The key goes in as regex text; the word boundaries reject a letter before the key or
            // after the digits, so xf2 and f2a give nothing.
            var pattern = @"\b(" + placeholder_key_pattern + @")(\d+)\b";
            _pattern = new Regex(pattern, RegexOptions.Compiled);
        }

        public IEnumerable<int> ExtractReferences(string value)
        {
            if (value?.Contains("<<") == true)
            {
                var anyPlaceholderMatches = _anyPlaceholder.Matches(value);

                foreach (Match anyPlaceholderMatch in anyPlaceholderMatches)
                {
                    var matches = _pattern.Matches(anyPlaceholderMatch.Value);

                    foreach (Match m in matches)
                    {
                        // Placeholder numbers are one-based, so <<f2 name>> yields 1; a digit run
                        // too large for int makes int.Parse throw.
                        yield return int.Parse(m.Groups[2].Value) - 1;
                    }
                }
            }
        }

        public static PlaceholderExtractor FieldPlaceholderExtractor()
        {
            return new PlaceholderExtractor("[Ff]");
        }
        public static PlaceholderExtractor GroupPlaceholderExtractor()
        {
            return new PlaceholderExtractor("[Gg]");
        }
        public static PlaceholderExtractor GridInputColumnPlaceholderExtractor()
        {
            // mixed pattern
            return new PlaceholderExtractor("[Gg][Ii]");
        }
        public static PlaceholderExtractor GridOutputColumnPlaceholderExtractor()
        {
            // mixed pattern
            return new PlaceholderExtractor("[Gg][Oo]");
        }
    }
}
