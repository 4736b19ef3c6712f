using System.Text.RegularExpressions;

namespace PriraTor.Primitives;

/// <summary>
/// doesn't do full recreation of like comparison but covers most cases
/// </summary>
public class LikeComparison
{
    /// <summary>
    ///     returns a boolean representing whether the passed in string conforms to the like pattern
    /// </summary>
    public static bool Like(string value, string pattern) => IsMatch(value, pattern);

    /// <summary>
    ///     returns a boolean representing whether the passed in string conforms to the like pattern
    /// </summary>
    public static bool IsMatch(string value, string pattern) =>
        Regex.IsMatch(value, LikeToRegexPattern(pattern));

    /// <summary>
    /// Escaping first makes other regex characters literal before *, ?, #, [ and [! are restored as
    /// wildcards; \[ must become [ before [! can match. Anchors force a whole-string match.
    /// </summary>
    private static string LikeToRegexPattern(string like_pattern) =>
        $"^{Regex.Escape(like_pattern).Replace(@"\*", ".*").Replace(@"\?", ".").Replace(@"\#", @"\d").Replace(@"\[", "[").Replace("[!", "[^").Replace(@"\]", "]")}$";
}
