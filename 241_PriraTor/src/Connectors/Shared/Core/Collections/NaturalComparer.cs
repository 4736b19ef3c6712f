using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Shared.Core.Collections;

/// <summary>
/// A comparer for natural ordering. Contains all the comparison methods for matching
/// numbers in file names so the comparison isn't alphabetic
/// </summary>
internal class NaturalComparer : IComparer<string>
{
    private readonly StringComparison _stringComparison;
    private readonly bool _sortAscending;

    public NaturalComparer():this(StringComparison.CurrentCultureIgnoreCase,true)
    {

    }
    public NaturalComparer(StringComparison string_comparision, bool sort_ascending = true)
    {
        this._stringComparison = string_comparision;
        this._sortAscending = sort_ascending;
    }

    private int CorrectResultDirection(int compare_result)
    {
        if (compare_result == 0) return compare_result;
        // The XOR reverses the sign for descending order and reduces any non-zero result to -1 or
        // 1.
        if (compare_result > 0 ^ this._sortAscending) return -1;
        else return 1;
    }

    public int Compare(string s1, string s2)
    {
        //handle nulls! Null is considered less than everything else..
        if (s1 == null || s2 == null) return string.Compare(s1, s2);

        //if same, then we're done.
        if (s1.Equals(s2, this._stringComparison)) return 0;

        //if no digits in both strings,  revert to basic comparison..
        if (!Regex.IsMatch(s1, @"[0-9]") || !Regex.IsMatch(s2, @"[0-9]")) return this.CorrectResultDirection(string.Compare(s1, s2, this._stringComparison));

        int result;
        char[] thisArr = s1.ToCharArray();
        char[] thatArr = s2.ToCharArray();
        int thisPos = 0;
        int thatPos = 0;
        while (thisPos < s1.Length && thatPos < s2.Length)
        {
            char thisChar = thisArr[thisPos];
            char thatChar = thatArr[thatPos];
            // A digit run starting with '0' is compared character by character, so leading zeros
            // are not read as part of a number.
            if (char.IsDigit(thisChar) && char.IsDigit(thatChar) && thisChar != '0' && thatChar != '0')
            {
                //OK, we have a numeric string on both sides, take the whole number sequences
                string thisPart = Regex.Match(s1.Substring(thisPos), @"[0-9]+").ToString();
                string thatPart = Regex.Match(s2.Substring(thatPos), @"[0-9]+").ToString();

                //move past the number sequences
                thisPos += thisPart.Length;
                thatPos += thatPart.Length;

                //a longer number is the greater one, numbers of equal length compare digit by digit
                if (thisPart.Length != thatPart.Length)
                {
                    // Run length decides before the digits do, so "file10" sorts after "file9".
                    result = thisPart.Length - thatPart.Length;
                }
                else
                {
                    // Runs of equal length compare ordinally, which for digits matches numeric
                    // order.
                    result = string.Compare(thisPart, thatPart);
                }
            }
            else
            {
                thisPos++;
                thatPos++;
                result = string.Compare(thisChar.ToString(), thatChar.ToString(), this._stringComparison);
            }

            //if the answer is 0, continue to the next position..
            if (result != 0) { return this.CorrectResultDirection(result); }
        }
        // When all compared positions are equal, the shorter string sorts first.
        result = s1.Length - s2.Length;
        return this.CorrectResultDirection(result);
    }
}
