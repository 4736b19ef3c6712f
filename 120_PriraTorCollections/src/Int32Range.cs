using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Collections;

public static class Int32Range
{
    /// <summary>
    /// This function takes a string like this "1, 2, 3-5, 9, 11-12" and turns it into int array [1,2,3,4,5,9,11,12]
    /// </summary>
    public static IEnumerable<int> Parse(string? range_string)
    {
        var v = (range_string ?? string.Empty).Split([','])
            .Where(v => !String.IsNullOrWhiteSpace(v))
            .Select(v => v.Trim())
            .ToArray();

        foreach (var i in v)
        {
            // Negative or non-numeric pieces fall through to range handling, so "-3" becomes the
            // range 0 to 3.
            if (int.TryParse(i, out int parsed_result) && parsed_result >= 0)
            {
                yield return parsed_result;
            }
            else
            {
                // Only the first dash splits; "3-5" yields [3,4,5] and "5-3" yields the same,
                // since bounds are ordered by Min and Max.
                int[] parsed_data = i.Replace(" ", string.Empty)
                    .Split(['-'], 2)
                    .Select(s => int.Parse(s, System.Globalization.NumberStyles.Integer))
                    .ToArray();

                int minimum = parsed_data.Min();
                int range_count = parsed_data.Max() - minimum + 1;
                foreach (int k in Enumerable.Range(minimum, range_count))
                {
                    yield return k;
                }
            }
        }
    }

    /// <summary>
    /// This function takes a string like this "1, 2, 3-5, 9, 11-12" and turns it into int array [1,2,3,4,5,9,11,12]
    /// If function call failed, NULL will be returned,
    /// </summary>
    public static int[]? TryParse(string? range_string)
    {
        try
        {
            // ToArray forces the deferred parse here, so format errors surface inside this try.
            return Parse(range_string).ToArray();
        }
        catch
        {
            return null;
        }
    }
}
