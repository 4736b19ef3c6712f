/*
 * Orders strings so that embedded numbers compare by value, putting "file2" before "file10".
 * Strings equal under the chosen comparison return 0 at once, and when either string has no digit
 * the comparer falls back to plain string comparison. Otherwise both strings are scanned together:
 * runs of digits are compared by length and then digit by digit, and other characters one at a
 * time. Every result is reduced to -1, 0 or 1 and flipped for descending order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PriraTor.WebApps.Connectors.Common
{
    /// <summary>
    /// Comparer to enable natural ordering of strings, especially useful for numeric based strings.
    /// </summary>
    /// 
    public class NaturalComparer : IComparer<string>
    {
        private readonly StringComparison _stringComparison;
        private readonly bool _sortAscending;

        public NaturalComparer() : this(StringComparison.CurrentCultureIgnoreCase, true) { }
        public NaturalComparer(StringComparison stringComparision, bool sortAscending = true)
        {
            _stringComparison = stringComparision;
            _sortAscending = sortAscending;
        }

        private int CorrectResultDirection(int compareResult)
        {
            if (compareResult == 0)
            {
                return compareResult;
            }
            // Reduces the result to -1 or 1 and inverts it for descending order. In ascending
            // order, 5 gives 1 and -3 gives -1; in descending order, 5 gives -1.
            return (compareResult > 0) ^ _sortAscending ? -1 : 1;
        }

        public int Compare(string s1, string s2)
        {
            // Neither argument may be null: s1 is dereferenced here.
            if (s1.Equals(s2, _stringComparison))
            {
                return 0;
            }

            if (!Regex.IsMatch(s1, "[0-9]") || !Regex.IsMatch(s2, "[0-9]"))
            {
                return CorrectResultDirection(string.Compare(s1, s2, _stringComparison));
            }

            int result;
            char[] s1Chars = s1.ToCharArray();
            char[] s2Chars = s2.ToCharArray();

            int s1_index = 0;
            int s2_index = 0;
            while (s1_index < s1.Length && s2_index < s2.Length)
            {
                char s1_char = s1Chars[s1_index];
                char s2_char = s2Chars[s2_index];
                // A digit run counts as a number only when neither side starts with '0'. A leading
                // zero falls back to comparing characters one at a time, so in "a05" against "a5",
                // '0' is compared with '5'.
                if (char.IsDigit(s1_char) && char.IsDigit(s2_char) && s1_char != '0' && s2_char != '0')
                {
                    string s1_number = Regex.Match(s1.Substring(s1_index), @"[0-9]+").ToString();
                    string s2_number = Regex.Match(s2.Substring(s2_index), @"[0-9]+").ToString();
                    s1_index += s1_number.Length;
                    s2_index += s2_number.Length;
                    // Without leading zeros, a longer run is a larger number. For "file10" against
                    // "file2", "10" has length 2 and "2" has length 1, so the result is 1 and
                    // "file10" sorts after "file2".
                    if (s1_number.Length != s2_number.Length)
                    {
                        result = s1_number.Length - s2_number.Length;
                    }
                    else
                    {
                        // Runs of equal length order digit by digit, the same as their numeric
                        // order.
                        result = string.Compare(s1_number, s2_number);
                    }
                }
                else
                {
                    s1_index++;
                    s2_index++;
                    result = string.Compare(s1_char.ToString(), s2_char.ToString(), _stringComparison);
                }
                if (result != 0)
                {
                    return CorrectResultDirection(result);
                }
            }
            // When either scan reaches its end with no difference found, the shorter whole string
            // sorts first: "a1" against "a1b" gives -1.
            result = s1.Length - s2.Length;
            return CorrectResultDirection(result);
        }
    }
}
