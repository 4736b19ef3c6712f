/*
 * Gives the zero-based index of the word where a regex match starts, by counting the words that
 * finish before its first character.
 */
using System.Text.RegularExpressions;

namespace PriraTor.Discovery;

public class FindWordIndexOfMatch
{
    public static int Find(string search_text, Match match)
    {
        bool beginOfWord = true; // 1st character is the beginning of a word
        int wordCount = 0;

        // Look up to the begining of the match for beginning of words
        for (int i = 0; i < match.Index; i++)
        {
            var c = search_text[i];
            if (c is '\n' or ' ')
            {
                // Only space and newline end a word, and a run of them ends just one; "ab  cd ef"
                // with the match at "ef" gives 2.
                if (!beginOfWord && i > 0)
                {
                    ++wordCount; // This is the end of a word
                    beginOfWord = true;
                }
            }
            else
            {
                beginOfWord = false;
            }
        }

        return wordCount;
    }
}
