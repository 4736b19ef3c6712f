using System.Text.RegularExpressions;


namespace PriraTor.Discovery.RegexFind;

/// <summary>
/// Counts words in the text before the match start, treating only space and newline as
/// separators.
/// </summary>
public static class FindWordIndexOfMatch
{
    public static int Find(string search_text, Match match)
    {
        var previousWasSeparator = true;
        var charIndex = 0;
        var wordIndex = 0;
        // The character at match.Index is excluded, so a match that begins on a separator is
        // not counted twice.
        while (charIndex < match.Index)
        {
            var character = search_text[charIndex];
            var isSeparator = character == '\n' || character == ' ';
            if (isSeparator)
            {
                // Runs of separators count once, and a separator at the very start never counts.
                if (!previousWasSeparator && charIndex > 0)
                {
                    ++wordIndex;
                    previousWasSeparator = true;
                }
            }
            else
            {
                previousWasSeparator = false;
            }

            ++charIndex;
        }

        return wordIndex;
    }
}
