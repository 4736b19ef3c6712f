/*
 * Named string comparisons used by condition runners. TestString lowercases the comparison name
 * and looks it up, and an unknown name returns false. contains, endsWith, startsWith and equals
 * call the matching string methods on the input with the value as argument; matches treats the
 * value as a regular expression applied to the input.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PriraTor.WebApps.SMTP.Rules.Conditions;

internal class SimpleTests
{
    private static readonly Dictionary<string, Func<string, string, bool>> _stringTesters = createSimpleTests();

    public static bool TestString(string test, string input, string value)
    {
        if (!_stringTesters.TryGetValue(test.ToLowerInvariant(), out var tester))
        {
            return false;
        }

        return tester(input, value);
    }

    private static Dictionary<string, Func<string, string, bool>> createSimpleTests()
    {
        // Keys are lowercased so entries such as "endsWith" are stored as "endswith" and match the
        // lowercased lookup. The comparisons themselves stay case-sensitive.
        return new Dictionary<string, Func<string, string, bool>>
        {
            {"contains".ToLowerInvariant(), (s, v) => s.Contains(v)},
            {"endsWith".ToLowerInvariant(), (s, v) => s.EndsWith(v)},
            {"startsWith".ToLowerInvariant(), (s, v) => s.StartsWith(v)},
            {"equals".ToLowerInvariant(), (s, v) => s.Equals(v)},
            {"matches".ToLowerInvariant(), Regex.IsMatch},
        };
    }
}
