using System;
using System.Linq;
using System.Collections.Generic;

namespace PriraTor.Text
{
    /// <summary>
    /// Class to calculate the Levenshtein Distance between two strings of words
    /// </summary>
    public static class LevenshteinDistance
    {
        /// <summary>
        /// Compute the distance between two strings.
        /// </summary>
        public static int Compute(string value1, string value2, StringComparison comparison = StringComparison.CurrentCulture)
        {
            // Equal strings short-circuit before any lengths are read.
            if (string.Equals(value1, value2, comparison))
            {
                return 0;
            }

            if (value1.Length == 0)
            {
                return value2.Length;
            }

            if (value2.Length == 0)
            {
                return value1.Length;
            }

            // Each character becomes a one-character string so the list overload can apply the
            // comparison per character.
            var words1 = value1.ToCharArray().Select(c => c.ToString()).ToList();
            var words2 = value2.ToCharArray().Select(c => c.ToString()).ToList();

            var result = Compute(words1, words2, comparison);
            return result;
        }

        /// <summary>
        /// Compute the distance between two lists of strings each representing a
        /// combination of words as a sentence.
        /// </summary>
        public static int Compute(IList<string> values1, IList<string> values2, StringComparison comparison = StringComparison.CurrentCulture)
        {
            // Only the same list instance short-circuits; equal contents still go through the
            // matrix.
            if (ReferenceEquals(values1, values2))
            {
                return 0;
            }

            var length1 = values1.Count;
            var length2 = values2.Count;

            if (length1 == 0)
            {
                return length2;
            }

            if (length2 == 0)
            {
                return length1;
            }


            // Row x, column y holds the distance between the first x items of values1 and the
            // first y of values2.
            var matrix = new int[length1 + 1,length2 + 1];

            // Step 1
            int i = 0;
            // First column: turning x items into nothing takes x deletions.
            while (i <= length1)
            {
                matrix[i,0] = i++;
            }
            int j = 0;
            while (j <= length2)
            {
                matrix[0,j] = j++;
            }

            // Step 2
            for (int x = 1; x <= length1; ++x)
            {
                for (int y = 1; y <= length2; ++y)
                {
                    // Cost is 1 when the two items differ under the comparison and 0 when they
                    // match.
                    var isCharEqual = !string.Equals(values2[y - 1], values1[x - 1], comparison);
                    int cost = isCharEqual ? 1 : 0;

                    // Step 4
                    matrix[x, y] = Math.Min(Math.Min(matrix[x - 1, y] + 1, matrix[x, y - 1] + 1), matrix[x - 1, y - 1] + cost);
                }
            }

            // Step 7
            return matrix[length1, length2];
        }

        /// <summary>
        /// Compute the confidence between two strings. Returns the Levenshtein
        /// distance as a percentage value between 0 and 100.  100% means the strings
        /// are the same where as 0% means the strings are nothing like each other.
        /// The distance calculation used here could be different depending on the
        /// caller’s needs.  For example something large like an address will very likely never
        /// be spelt exactly, so perhaps comparing at the whole of the address, is not
        /// reasonable, and instead a match routine that gets the best match for each
        /// word in the string may be better.
        ///
        /// values1 - expected
        /// [character] S_  [character] t    o   n    e
        /// value2  - got
        /// [character] S_  [character]    H    o   p    e
        ///
        ///   (This scenario has a distance of 3 because "t" and "H" don't match, and "n" doesn’t match "p")       
        /// </summary>
        public static decimal ComputeConfidence(string value1, string value2, StringComparison comparison = StringComparison.CurrentCulture)
        {
            var distance = Compute(value1, value2, comparison);            // Number of changes to get from Expected to Got strings

            if(distance == 0)
            {
                return 100;
            }

            // Uses the mean length of both strings, e.g. "abc" and "abd": distance 1, average 3,
            // match 2, so 66.67.
            var average = Convert.ToDecimal(value1.Length + value2.Length) / 2;

            if (average == decimal.Zero)
            {
                return 100;
            }

            // A distance reaching the average length would give zero or a negative percentage, so
            // it is clamped to 0.
            if(average <= distance)
            {
                return 0;
            }

            // matching characters = (len - distance)
            decimal match = average - distance;

            // Formula for % Correct = Same Character / Total Characters

            decimal PerSucceed = match / average;
            // Multiply by 100 to get the percentage value
            return PerSucceed * 100;
        }

        /// <summary>
        /// Same formula as the string overload, with list counts as the lengths.
        /// </summary>
        public static decimal ComputeConfidence(List<string> values1, List<string> values2, StringComparison comparison = StringComparison.CurrentCulture)
        {
            var distance = Compute(values1, values2, comparison);            // Number of changes to get from Expected to Got strings

            if (distance == 0)
            {
                return 100;
            }

            // Mean item count, e.g. 4 and 6 items with distance 2 give average 5 and confidence
            // 60.
            var average = Convert.ToDecimal(values1.Count + values2.Count) / 2;

            if (average == decimal.Zero)
            {
                return 100;
            }
            
            if (average <= distance)
            {
                return 0;
            }

            // matching characters = (len - distance)
            decimal match = average - distance;

            // Formula for % Correct = Same Character / Total Characters

            decimal PerSucceed = match / average;
            // Multiply by 100 to get the percentage value
            return PerSucceed * 100;
        }
    }
}
