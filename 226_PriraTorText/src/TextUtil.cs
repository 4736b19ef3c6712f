namespace PriraTor.Text
{
    /// <summary>
    /// A collection of text-based utility methods.
    /// </summary>
    public static class TextUtil
    {
        /// <summary>
        /// Gets the index into the given text where the matching closing character is.
        /// </summary>
        /// <returns>The closing character index if a match is found; otherwise -1.</returns>
        public static int FindClosingCharacter(string text, char opening_character = '(', char closing_character = ')', int start_index = -1, bool ignore_quoted_text = true)
        {
            // Counts opening characters not yet closed; the match is where this drops back to 0.
            int nesting_level = 0;

            if (start_index < 0)
            {
                start_index = 0;
            }
            else
            {
                // A given start_index is taken to be inside an already opened pair, so scanning
                // begins one level deep; pointing it at the opening character itself would count
                // that one twice.
                ++nesting_level;
            }

            bool ignoring_quoted_text = false;

            for (var i = start_index; i < text.Length; ++i)
            {
                var c = text[i];
                // Inside quotes neither bracket character changes the nesting.
                if (!ignoring_quoted_text)
                {
                    if (c == opening_character)
                    {
                        ++nesting_level;
                    }
                    else if (c == closing_character)
                    {
                        --nesting_level;
                        if (nesting_level == 0)
                        {
                            return i;
                        }
                    }
                }

                // The quote toggle runs after the bracket check, and quotes are not escaped, so
                // each double quote flips the state.
                if (ignore_quoted_text && c == '\"')
                {
                    ignoring_quoted_text = !ignoring_quoted_text;
                }
            }

            // Reached when the text ends before the nesting returns to 0.
            return -1;
        }
    }
}
