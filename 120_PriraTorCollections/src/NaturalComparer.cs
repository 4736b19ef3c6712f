/*
 * Orders strings so that runs of digits compare by numeric value, which puts "file9" before
 * "file10", while other characters compare by the chosen StringComparison. Every non-zero result
 * is reduced to -1 or 1 and is flipped when sort_ascending is false.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PriraTor.Collections;

public class NaturalComparer(
    StringComparison string_comparision,
    bool sort_ascending = true
) : IComparer<string?>
{
    private readonly StringComparison _stringComparison = string_comparision;
    private readonly bool _sortAscending = sort_ascending;

    public NaturalComparer()
        : this(StringComparison.CurrentCultureIgnoreCase) { }

    /// <summary>
    /// This function reverse the sorting direction according to _sortAscending value
    /// </summary>
    /// <returns></returns>
    private int CorrectResultDirection(int compare_result)
    {
        if (compare_result == 0)
        {
            return compare_result;
        }

        // XOR flips the sign for descending order. Ascending with a positive result gives false
        // and so 1, while descending with the same result gives true and so -1.
        return (compare_result > 0 ^ _sortAscending) ? -1 : 1;
    }

    public int Compare(string? s1, string? s2)
    {
        if (s1 == null || s2 == null)
        {
            // Null ordering comes straight from string.Compare and is not flipped for descending
            // order.
            return string.Compare(s1, s2);
        }

        // This is a little shortcut
        if (s1.Equals(s2, _stringComparison))
        {
            return 0;
        }

        // try checking if numeric only comparison would make sense
        if (!Regex.IsMatch(s1, @"[0-9]") || !Regex.IsMatch(s2, @"[0-9]"))
        {
            // Unless both strings contain a digit there is nothing numeric to align, so a plain
            // comparison decides.
            return CorrectResultDirection(string.Compare(s1, s2, _stringComparison));
        }

        int result;

        char[] s1_chars = s1.ToCharArray();
        char[] s2_chars = s2.ToCharArray();

        int s1_index = 0;
        int s2_index = 0;
        while (s1_index < s1.Length && s2_index < s2.Length)
        {
            var s1_current_char = s1_chars[s1_index];
            var s2_current_char = s2_chars[s2_index];
            // A digit run that starts with '0' is compared character by character, so only runs
            // without leading zeros reach the length test.
            if (
                char.IsDigit(s1_current_char)
                && char.IsDigit(s2_current_char)
                && s1_current_char != '0'
                && s2_current_char != '0'
            )
            {
                var s1_current_digit = Regex.Match(s1.Substring(s1_index), "[0-9]+").ToString();
                var s2_current_digit = Regex.Match(s2.Substring(s2_index), "[0-9]+").ToString();
                s1_index += s1_current_digit.Length;
                s2_index += s2_current_digit.Length;
                // With no leading zero, the longer run is the larger number: "9" against "10"
                // gives 1 - 2 = -1.
                if (s1_current_digit.Length != s2_current_digit.Length)
                {
                    result = s1_current_digit.Length - s2_current_digit.Length;
                }
                else
                {
                    result = string.Compare(s1_current_digit, s2_current_digit);
                }
            }
            else
            {
                s1_index++;
                s2_index++;
                result = string.Compare(
                    s1_current_char.ToString(),
                    s2_current_char.ToString(),
                    _stringComparison
                );
            }

            if (result != 0)
            {
                return CorrectResultDirection(result);
            }
        }

        // All compared segments matched, so the shorter string sorts first, as "a1" before "a1b".
        result = s1.Length - s2.Length;

        return CorrectResultDirection(result);
    }
}
