/*
 * Narrows a raw field value down to the part a field configuration asks for. Extract runs its
 * steps in a fixed order: split and pick an item, column mask, keep text left or right of a
 * marker, keep or drop characters at each end, regex match, then numeric increment. Each step
 * works on the previous step's output, and every step after the split is skipped once the value is
 * empty. The placeholder replacer is used only to expand the regex pattern.
 */
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.Kfis
{
    public class FieldValueExtraction
    {
        private readonly ILogger _logger;
        private readonly PlaceholderReplacer _placeholderReplacer;

        public FieldValueExtraction(ILogger logger, PlaceholderReplacer placeholder_replacer)
        {
            _logger = logger;
            _placeholderReplacer = placeholder_replacer;
        }

        /// <summary>
        /// Passing false for allow_split skips only the split step; an ExtractItem of 0 or below
        /// also disables it.
        /// </summary>
        public string Extract(string field_value, KfiFieldConfiguration field, bool allow_split = true)
        {
            if (!string.IsNullOrEmpty(field.SplitDelimiter) && field.ExtractItem > 0 && allow_split)
            {
                var split_fields = field_value.Split(field.SplitDelimiter, StringSplitOptions.None);

                // ExtractItem 99 takes the last item, e.g. "a,b,c" split on "," gives "c".
                if (field.ExtractItem == 99)
                {
                    field_value = split_fields.LastOrDefault() ?? string.Empty;
                }
                else
                {
                    // ExtractItem is 1-based, and an item past the end gives an empty string, e.g.
                    // item 4 of "a,b,c".
                    field_value = field.ExtractItem <= split_fields.Length ? split_fields[field.ExtractItem - 1] : string.Empty;
                }
            }

            if (field.MaskStartColumn > 0 && field.MaskEndColumn > 0 && !string.IsNullOrEmpty(field_value) && field.MaskStartColumn <= field.MaskEndColumn)
            {
                // Mask columns are 1-based and inclusive; a start column beyond the value empties
                // it.
                if (field.MaskStartColumn - 1 < field_value.Length)
                {
                    var additional_chars = field.MaskEndColumn - field.MaskStartColumn + 1;

                    // Limit the character count so that the substring stays within the value length
                    additional_chars = Math.Min(additional_chars, field_value.Length - (field.MaskStartColumn - 1));

                    // Example: start 3 and end 10 on "ABCDEF" ask for 8 characters, which is
                    // capped to 4, giving "CDEF".
                    field_value = field_value.Substring(field.MaskStartColumn - 1, additional_chars);
                }
                else
                {
                    field_value = string.Empty;
                }
            }

            if (!string.IsNullOrEmpty(field.KeepLeftOf) && !string.IsNullOrEmpty(field_value))
            {
                // Uses the last occurrence of the marker and trims what is kept; if the marker is
                // absent, the value is unchanged.
                var index = field_value.LastIndexOf(field.KeepLeftOf);

                if (index > -1)
                {
                    field_value = field_value.Substring(0, index).Trim();
                }
            }

            if (!string.IsNullOrEmpty(field.KeepRightOf) && !string.IsNullOrEmpty(field_value))
            {
                // Uses the first occurrence and keeps the text after the whole marker.
                var index = field_value.IndexOf(field.KeepRightOf);

                if (index > -1)
                {
                    field_value = field_value.Substring(index + field.KeepRightOf.Length).Trim();
                }
            }

            if (field.KeepLeftChars > 0 && !string.IsNullOrEmpty(field_value))
            {
                // A positive count keeps that many characters from the left; a count longer than
                // the value leaves the value unchanged.
                if (field.KeepLeftChars <= field_value.Length)
                {
                    field_value = field_value.Substring(0, field.KeepLeftChars).Trim();
                }
            }

            if (field.KeepRightChars > 0 && !string.IsNullOrEmpty(field_value))
            {
                if (field.KeepRightChars <= field_value.Length)
                {
                    field_value = field_value.Substring(field_value.Length - field.KeepRightChars, field.KeepRightChars).Trim();
                }
            }

            // Negative counts drop characters instead: KeepLeftChars -2 turns "ABCDE" into "CDE",
            // and KeepRightChars -2 turns it into "ABC".
            if (field.KeepLeftChars < 0 && !string.IsNullOrEmpty(field_value))
            {
                if (field_value.Length >= Math.Abs(field.KeepLeftChars))
                {
                    field_value = field_value.Substring(Math.Abs(field.KeepLeftChars)).Trim();
                }
            }

            if (field.KeepRightChars < 0 && !string.IsNullOrEmpty(field_value))
            {
                if (field_value.Length >= Math.Abs(field.KeepRightChars))
                {
                    field_value = field_value.Substring(0, field_value.Length - Math.Abs(field.KeepRightChars)).Trim();
                }
            }

            if (!string.IsNullOrEmpty(field.LimitExtractValueRegex) && !string.IsNullOrEmpty(field_value))
            {
                _logger.LogInformation("Find regex match in extracted value");

                var regex_pattern = field.LimitExtractValueRegex;
                try
                {
                    // Placeholders are expanded only in patterns containing "<<", and a null
                    // result becomes an empty pattern.
                    if (regex_pattern.Contains("<<"))
                    {
                        regex_pattern = _placeholderReplacer.Replace(regex_pattern) ?? string.Empty;
                        _logger.LogInformation($"Replaced placeholders in limit regex '{field.LimitExtractValueRegex}' to become '{regex_pattern}' for field {field.Index + 1}. {field.Name}");
                    }

                    // The match is case-insensitive and no match gives an empty string; any
                    // exception from replacement or matching is logged and also empties the value.
                    field_value = Regex.Match(field_value, regex_pattern, RegexOptions.IgnoreCase).Value;
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"Find regex failed - value = '{field_value}', pattern = '{regex_pattern}', error = {ex.Message}");

                    field_value = string.Empty;
                }
            }

            // Only values that parse as an int are incremented, e.g. "41" with IncrementValueBy 1
            // becomes "42"; other values pass through unchanged.
            if (field.IncrementValueBy != 0
                && !string.IsNullOrEmpty(field_value) && int.TryParse(field_value, out var number))
            {
                field_value = (number + field.IncrementValueBy).ToString();
            }

            return field_value;
        }
    }
}
