using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Extensions;

internal static class StringExtensions
{
    /// <summary>
    /// Strips the specified text from the beginning and end of the string
    /// </summary>
    /// <remarks>Useful for stripping XML tags</remarks>
    public static string StripSurroundingText(this string text, string start_text, string end_text)
    {
        // The check on combined length keeps "<a>" from counting as both the start and end of
        // "<a>...</a>" when they overlap.
        int pattern_length = start_text.Length + end_text.Length;
        if (text.Length >= pattern_length)
            if (text.StartsWith(start_text) && text.EndsWith(end_text))
                return text.Substring(start_text.Length, text.Length - pattern_length);

        return text;
    }

    /// <summary>
    /// Replaces a specified value in a string with a new value.
    /// </summary>
    /// <remarks>
    /// Version of string.Replace() that supports case-insensitive replacements and extensions
    /// </remarks>
    /// <param name="value">The string that will have its texts replaced.</param>
    /// <param name="find">The value to be found.</param>
    /// <param name="replace_with">The value that will replace the <paramref name="find"/> occurrences.</param>
    /// <param name="comparison">The comparison mechanism to be used when comparing strings.</param>
    /// <param name="count">The maximum number of occurrences to find. <code>-1</code> means all occurrences.</param>
    /// <param name="start_index">The string position to start the replace operation.</param>
    /// <returns>A <see cref="string"/> with the texts replaced.</returns>
    public static string Replace(this string value, string find, string replace_with, StringComparison comparison, int count = -1, int start_index = 0)
    {
        if (value == null || string.IsNullOrEmpty(find) || replace_with == null) return value;
        // Count 0 or a start index at or past the end leaves the string untouched.
        if (count == 0 || start_index >= value.Length) return value;

        // This only presizes the index list; a low value just makes the list grow.
        var capacity = value.Length % find.Length;
        if (count > -1 && capacity > count) capacity = count;

        var indexes = new List<int>(capacity + 1);

        var position = 0; // 0 to begin with, -1 is considered not found or done
        while (position > -1 && (count == -1 || indexes.Count < count))
        {
            // After each match the search resumes past it, so matches never overlap: "aaa" with
            // "aa" replaces once.
            position = value.IndexOf(find, start_index, comparison);
            if (position > -1)
            {
                indexes.Add(position);
                start_index = position + find.Length;
            }
        }
        if (indexes.Count == 0) return value;

        // Exact length of the result; zero means every character was replaced by empty text.
        var str_builder_capacity = value.Length + indexes.Count * (replace_with.Length - find.Length);
        if (str_builder_capacity == 0) return string.Empty;

        var result = new StringBuilder(str_builder_capacity);
        start_index = 0;
        foreach (var index in indexes)
        {
            // Text before start_index is copied as is, so only matches at or after the given start
            // are replaced.
            if (index > start_index) result.Append(value, start_index, index - start_index);

            result.Append(replace_with);
            start_index = index + find.Length;
        }
        result.Append(value, start_index, value.Length - start_index);

        return result.ToString();
    }

    /// <summary>
    /// Splits a string into an array of substrings, limited by kind, using the specified delimiter and optionally ignoring quoted substrings.
    /// </summary>
    /// <param name="limit">Max amount of split strings, -1 to disable limit and 0 to always return an empty list.</param>
    public static IEnumerable<string> SplitExtended(this string value, string delimiter, bool remove_quotes = true, int limit = -1, StringComparison comparison = StringComparison.CurrentCulture, char quote_char = '"')
    {
        // Approximation of average length of words we are likely to encounter
        var capacity = Math.Min(value.Length, 256);

        // For performance we want to raise the default capacity as we know we have multiple string concatenations to do 
        var parts = new List<StringBuilder> { new StringBuilder(capacity) };

        // A limit of 0 returns a single empty part, not an empty list.
        if (limit != 0)
        {
            var was_in_quote = false;
            var is_in_quote = false;
            var index = 0;
            var part_index = 0;
            for (; index < value.Length; index++)
            {
                // The fragment is cut short near the end, so a partial delimiter there never
                // matches.
                var value_fragment = value.Substring(index, Math.Min(delimiter.Length, value.Length - index));

                var c = value_fragment.Substring(0, 1);

                if (string.Compare(value_fragment, delimiter, comparison) == 0)
                {
                    was_in_quote = false;
                    // Delimiters inside quotes, or after the limit is reached, are kept as
                    // ordinary text.
                    if (is_in_quote || (limit > -1 && part_index + 1 >= limit))
                    {
                        parts[part_index].Append(value_fragment);
                    }
                    else
                    {
                        part_index++;
                        parts.Add(new StringBuilder(capacity));

                        if (limit > -1 && part_index + 1 >= limit)
                        {
                            // At the limit the rest of the input, quotes included, becomes the
                            // last part unchanged.
                            parts[part_index].Append(value.Substring(Math.Min(index + delimiter.Length, value.Length)));
                            index = value.Length;
                        }
                    }

                    // Dirty bum duck - skip indexes if delimiter is bigger than a single character but should observe limitations
                    if (delimiter.Length > 1)
                    {
                        // The loop increment adds the last step, so the whole delimiter is
                        // skipped.
                        index += delimiter.Length - 1;
                    }
                }
                else if (c[0] == quote_char)
                {
                    // With remove_quotes, a quote that directly follows a closing quote is kept,
                    // so "" inside quotes yields one quote character.
                    if ((was_in_quote && remove_quotes) || !remove_quotes)
                    {
                        parts[part_index].Append(c);
                    }

                    was_in_quote = is_in_quote;
                    is_in_quote = !is_in_quote;
                }
                else
                {
                    was_in_quote = false;
                    parts[part_index].Append(c);
                }
            }
        }
        return parts.Select(sb => sb.ToString());
    }

    /// <summary>
    /// Return the index of the first occurrences of the specified pattern which is not inside an un-even pair of quotes i.e. ignoring quoted sections of the search string
    /// </summary>
    /// <param name="text">text to search</param>
    /// <param name="pattern">pattern to search for that are not inside an un-even pair of quotes</param>
    /// <returns>Returns an index in the string if the pattern is found, else returns -1</returns>
    public static int IndexOfIgnoringQuotes(this string text, string pattern, StringComparison comparison = StringComparison.InvariantCulture)
    {
        var search_index = 0;
        var index = 0;
        var quote_count = 0;
        while ((index = text.IndexOf(pattern, search_index, comparison)) > -1)
        {
            // Quotes are counted only in the text since the last search point, and the running
            // total shows whether the match lies inside quotes.
            quote_count += text.Substring(search_index, (index - search_index)).Count(c => (c == '\"'));
            if ((quote_count % 2) == 0)
            {
                return index;
            }
            // A match inside quotes is skipped and the search continues after it.
            search_index = index + pattern.Length;
        }
        return -1;
    }

    /// <summary>
    /// Splits a string on the delimiter, ignoring delimiters that are preceded by the escape char
    /// </summary>
    public static IEnumerable<string> SplitIgnoringEscapedDelimiters(this string input, char delimiter, char escape_char)
    {
        if (string.IsNullOrEmpty(input))
            yield break;

        // Every delimiter ends a part, so "a,,b" yields "a", "", "b".
        int char_index = 0;
        while (char_index < input.Length)
        {
            // start of a part
            var part = string.Empty;
            // still dealing with this part?
            var end_of_part = false;

            while (char_index < input.Length && !end_of_part)
            {
                switch (input[char_index++])
                {
                    case var c when c == escape_char: // escape char?
                        if (char_index < input.Length) // if there's another char
                        {
                            switch (input[char_index++])
                            {
                                case var c2 when c2 == delimiter || c2 == escape_char: // escaped delimiter / escape char?
                                    part += c2; // add it without escape char
                                    break;
                                case var c2: // not an escaped delimiter / escape char
                                    part += c2;  // add the char without the escape char and move on
                                    break;
                            }
                        }
                        else { // an escape char at the end of the string is not added
                            // Only reached when the escape character is itself the delimiter and
                            // is the last character.
                            if (c == delimiter) end_of_part = true; // but leave the loop if it is also the delimiter
                        }
                        break;
                    case var c when c == delimiter: // real delimiter?
                        end_of_part = true; // leave the loop
                        break;
                    default: // any other case
                        part += input[char_index - 1]; // add the char
                        break;
                }
            } // while reading part

            yield return part;

            // if end_of_part found and char_index is at the end then the input ends on a delimiter so add empty entry 
            if (end_of_part && char_index >= input.Length)
            {
                yield return string.Empty;
            }

        } // while there are chars left
    }
}
