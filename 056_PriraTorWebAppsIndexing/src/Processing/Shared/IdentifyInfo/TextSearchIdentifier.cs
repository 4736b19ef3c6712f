/*
 * Finds occurrences of one or more "||"-separated patterns in page text and returns their
 * character ranges, each with score 1.0. Plain-text patterns are trimmed and located with IndexOf,
 * while regex patterns are used untrimmed. Blank entries are skipped in both modes.
 */
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.WebApps.Indexing.Processing.Shared.IdentifyInfo;
/// <summary>
/// Provide a text search identification service that you can use to find text patterns that match a given text. Or provide your own custom regular expression pattern to search for text.
/// </summary>
public static class TextSearchIdentifier
{
    /// <summary>
    /// singleValue keeps only the first match of each pattern, not of the whole call. end is
    /// exclusive, computed as start plus match length.
    /// </summary>
    public static List<IdentifiedEntity> IdentifyEntities(String pageText, String pattern, Boolean singleValue, Boolean isRegex, ILogger logger)
    {

        var result = new List<IdentifiedEntity>();
        if (!isRegex)
        {
            // Example: "cat || dog||" splits into "cat ", " dog" and "". These trim to cat, dog
            // and an empty entry that is skipped.
            var patterns = pattern.Split(new string[] { "||" }, StringSplitOptions.None);
            foreach (var singlePattern in patterns)
            {
                string singlePatt = singlePattern.Trim();
                if (string.IsNullOrEmpty(singlePatt) || string.IsNullOrWhiteSpace(singlePatt))
                {
                    logger.LogWarning("input is empty. Skipping search");
                    continue;
                }
                logger.LogInformation("Searching on pattern '{0}'", singlePatt);
                var start = 0;
                // IndexOf(string, int) compares using the current culture. Advancing by the
                // pattern length gives non-overlapping hits: "aa" in "aaaa" is found at 0 and 2,
                // not at 1.
                while ((start = pageText.IndexOf(singlePatt, start)) != -1)
                {
                    result.Add(new IdentifiedEntity { start = start, end = start + singlePatt.Length, entity_type = "Custom-Text", score = 1.0 });
                    if (singleValue)
                    {
                        break;
                    }
                    start += singlePatt.Length;
                }
                // The logged count is cumulative over all patterns searched so far, not per
                // pattern.
                logger.LogInformation("Found a total of {0} matches", result.Count);
            }

            logger.LogInformation("Finished text search");
            return result;
        }
        var regexPatterns = pattern.Split(new string[] { "||" }, StringSplitOptions.None);
        foreach (var regexPattern in regexPatterns)
        {
            logger.LogInformation("Searching on pattern '{0}'", regexPattern);
            if (string.IsNullOrEmpty(regexPattern) || string.IsNullOrWhiteSpace(regexPattern))
            {
                logger.LogWarning("input is empty. Skipping search");
                continue;
            }
            // IgnorePatternWhitespace makes unescaped spaces in the pattern insignificant, and an
            // invalid pattern makes Regex.Matches throw ArgumentException.
            foreach (Match match in Regex.Matches(pageText, regexPattern, RegexOptions.IgnorePatternWhitespace))
            {
                if (match.Success)
                {
                    result.Add(new IdentifiedEntity { start = match.Index, end = match.Index + match.Length, entity_type = "Custom-Regex", score = 1.0 });
                    if (singleValue)
                    {
                        break;
                    }
                }
            }
            logger.LogInformation("Found a total of {0} matches", result.Count);
        }

        logger.LogInformation("Finished regex search");
        return result;

    }

}
