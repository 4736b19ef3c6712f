/*
 * Converts a string to Unicode canonically composed form in three passes. First, each character is
 * decomposed: Hangul syllables arithmetically, and others through a sorted lookup table. Next,
 * combining marks are put in canonical order by combining class. Finally, each starter is
 * recomposed with the marks or jamo that follow it, using Hangul arithmetic or the composition
 * tables. Every pass works in place on one StringBuilder, so the order of the passes matters.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System.Text;

   
    internal class TextFileTable
    {
        #region CONSTANTS

        /// <summary>
        /// Standard Hangul bases for precomposed syllables and for leading, vowel and trailing
        /// jamo; TBase sits one below the first trailing jamo, so trailing index 0 means none.
        /// </summary>
        private const int SBase = 0xAC00;
        private const int LBase = 0x1100;
        private const int VBase = 0x1161;
        private const int TBase = 0x11A7;
        private const int LCount = 19;

        private const int VCount = 21;

        private const int TCount = 28;

        #endregion
        #region F I E L D S
        /// <summary>
        /// NCount is 21*28 = 588 syllables per leading consonant, and SCount is 19*588 = 11172
        /// precomposed syllables.
        /// </summary>
        private static readonly int NCount = TextFileTable.VCount * TextFileTable.TCount;
        private static readonly int SCount = TextFileTable.LCount * TextFileTable.NCount;

        #endregion

        #region NONPUBLIC METHODS

        /// <summary>
        /// Decomposes, reorders, then composes the text, returning a new string; the input is never
        /// modified.
        /// </summary>
        internal static string IncreaseQueue(string text)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];

                // Code points from 0xD7A4 to 0xD7AF fall past the last syllable and come back
                // unchanged from DecomposeHangul.
                if (ch >= TextFileTable.SBase && ch <= 0xD7AF)
                {
                    result.Append(TextFileTable.DecomposeHangul(ch));
                    continue;
                }

                int index = TextFileTable.FindDecompositionIndex(ch);
                if (index == -1)
                {
                    result.Append(ch);
                }
                else
                {
                    // The value found by the binary search is an index into a second table, which
                    // holds the replacement string.
                    result.Append(OptionsEventArgs.captionHandle[index]);
                }
            }

            // Composition below assumes canonical order; otherwise a lower-class mark after a
            // higher one would be wrongly blocked.
            TextFileTable.ReorderCombiningMarks(result);

            int lastClass = 0;
            int lastStarter = 0;

            for (int i = 0; i < result.Length; i++)
            {
                int currentClass = TextFileTable.GetCombiningClass(result[i]);

                if (i > 0)
                {
                    // A mark is blocked from the starter when the previous uncomposed character
                    // has the same nonzero class.
                    if (lastClass != 0 && lastClass == currentClass)
                    {
                        continue;
                    }

                    char lastStarterChar = result[lastStarter];
                    char currentChar = result[i];
                    int composed = TextFileTable.Compose(lastStarterChar, currentChar);
                    if (composed != -1)
                    {
                        result[lastStarter] = (char)composed;
                        // After removal, the next character slides into position i; the decrement
                        // makes the loop's increment revisit it.
                        result.Remove(i, 1);

                        i--;

                        // if lastChar==Starter than combining session is ended.
                        if (i == lastStarter)
                        {
                            // The removed mark was right after the starter, so nothing lies
                            // between them and the next character cannot be blocked.
                            lastClass = 0;
                            continue;
                        }

                        // The class of the character now before position i decides blocking for
                        // the character that slid in.
                        lastClass = TextFileTable.GetCombiningClass(result[i - 1]);
                        continue;
                    }
                }

                if (currentClass == 0)
                {
                    lastStarter = i;
                }

                lastClass = currentClass;
            }

            return result.ToString();
        }

       
        /// <summary>
        /// Binary search over a flattened array of key/value pairs, with keys at even positions in
        /// ascending order; it returns the paired value, or -1 once the range narrows to one pair
        /// without a match.
        /// </summary>
        private static int FindDecompositionIndex(char ch)
        {
            int from = 0;
            int to = DirectoryAttribute.captionHandle.Length / 2;

            while (true)
            {
                int mid = (from + to) / 2;
                int midValue = DirectoryAttribute.captionHandle[mid * 2];
                if (ch == midValue)
                {
                    return DirectoryAttribute.captionHandle[mid * 2 + 1];
                }

                if (mid == from)
                {
                    return -1;
                }

                if (ch > midValue)
                {
                    from = mid;
                }
                else
                {
                    to = mid;
                }
            }
        }

        
        /// <summary>
        /// A two-level lookup: the high byte picks a page, and the low byte indexes within it. A
        /// page of -1 means class 0 for the whole block, for example a starter.
        /// </summary>
        private static int GetCombiningClass(char ch)
        {
            int pageIndex = ch >> 8;
            int pageOffset = ch & 0xff;

            int page = AspectOptions.lastColor[pageIndex];
            if (page > -1)
            {
                return AspectOptions.captionHandle[page, pageOffset];
            }

            return 0;
        }

      
        /// <summary>
        /// Stable bubble sort of runs of combining marks by class, repeated until a full pass makes
        /// no swap; here swapped being true means no swap occurred yet.
        /// </summary>
        private static void ReorderCombiningMarks(StringBuilder text)
        {
            bool swapped = false;

            while (!swapped)
            {
                swapped = true;
                int lastClass = 0;

                if (text.Length > 0)
                {
                    lastClass = TextFileTable.GetCombiningClass(text[0]);
                }

                for (int i = 0; i < text.Length - 1; i++)
                {
                    int nextClass = TextFileTable.GetCombiningClass(text[i + 1]);
                    if (nextClass != 0 && lastClass > nextClass)
                    {
                        // Moves the mark left past every earlier character with a higher class.
                        // Equal classes stop it, keeping their order, and class-0 starters always
                        // stop it.
                        for (int i2 = i + 1; i2 > 0; i2--)
                        {
                            if (TextFileTable.GetCombiningClass(text[i2 - 1]) <= nextClass)
                            {
                                break;
                            }

                            char nextChar = text[i2];
                            text[i2] = text[i2 - 1];
                            text[i2 - 1] = nextChar;

                            swapped = false;
                        }

                        // Position i+1 now holds the character that had lastClass, so that class
                        // carries forward.
                        nextClass = lastClass;
                    }

                    lastClass = nextClass;
                }
            }
        }

       
        /// <summary>
        /// Same paged lookup as the combining class, with a bounds check on the page table; it
        /// returns -1 when the character takes part in no composition.
        /// </summary>
        private static int GetCompositionIndex(char ch)
        {
            if ((ch >> 8) >= BuilderQueue.lineDisposed.Length)
            {
                return -1;
            }

            int page = BuilderQueue.lineDisposed[ch >> 8];
            if (page == -1)
            {
                return -1;
            }

            return BuilderQueue.syncObjectMap[page, ch & 0xff];
        }

       
        /// <summary>
        /// Index ranges classify characters. An index in [line, childWindow) is a first character
        /// with a single partner, and one at or above childWindow is a second character with a
        /// single partner. Otherwise, a first index below userDataCollection and a second in
        /// [userDataCollection, line) select a cell in a jagged table, where 0 means no composite.
        /// </summary>
        private static int Compose(char first, char second)
        {
            int composed = TextFileTable.ComposeHangul(first, second);
            if (composed != -1)
            {
                return composed;
            }

            int i = TextFileTable.GetCompositionIndex(first);
            int j = TextFileTable.GetCompositionIndex(second);

            if (i >= BuilderQueue.line && i < BuilderQueue.childWindow)
            {
                if (second == BuilderQueue.lastColor[i - BuilderQueue.line, 0])
                {
                    return BuilderQueue.lastColor[i - BuilderQueue.line, 1];
                }

                return -1;
            }

            if (j >= BuilderQueue.childWindow)
            {
                if (first == BuilderQueue.filterSet[j - BuilderQueue.childWindow, 0])
                {
                    return BuilderQueue.filterSet[j - BuilderQueue.childWindow, 1];
                }

                return -1;
            }

            if (i >= 0 && i < BuilderQueue.userDataCollection && j >= BuilderQueue.userDataCollection && j < BuilderQueue.line)
            {
                char[] composedJamo = BuilderQueue.captionHandle[i];
                if (j - BuilderQueue.userDataCollection < composedJamo.Length)
                {
                    char c = composedJamo[j - BuilderQueue.userDataCollection];
                    if (c == 0)
                    {
                        return -1;
                    }

                    return c;
                }
            }

            return -1;
        }

        #endregion

        #region STATIC METHODS

        /// <summary>
        /// Example: U+AC01 has index 1, giving L=0x1100, V=0x1161+0=0x1161, T=0x11A7+1=0x11A8;
        /// U+AC00 has T equal to TBase, so it yields only two jamo.
        /// </summary>
        private static string DecomposeHangul(char ch)
        {
            int index = ch - TextFileTable.SBase;

            if (index < 0 || index >= TextFileTable.SCount)
            {
                return ch.ToString();
            }

            StringBuilder res = new StringBuilder();

            // decomposite to L(Leading)V(Vowel)T(Trailing)
            int lIndex = TextFileTable.LBase + (index / TextFileTable.NCount);
            int vIndex = TextFileTable.VBase + ((index % TextFileTable.NCount) / TextFileTable.TCount);
            int tIndex = TextFileTable.TBase + (index % TextFileTable.TCount);

            res.Append((char)lIndex);
            res.Append((char)vIndex);

            if (tIndex != TextFileTable.TBase)
            {
                res.Append((char)tIndex);
            }

            return res.ToString();
        }

       
        /// <summary>
        /// Handles two cases: leading plus vowel jamo gives an LV syllable, and an LV syllable plus
        /// a trailing jamo adds the trailing offset. For example, 0x1100 with 0x1161 gives 0xAC00,
        /// and 0xAC00 with 0x11A8 gives 0xAC01.
        /// </summary>
        private static int ComposeHangul(char first, char second)
        {
            int lIndex = first - TextFileTable.LBase;
            int vIndex;
            if (0 <= lIndex)
            {
                if (lIndex < TextFileTable.LCount)
                {
                    vIndex = second - TextFileTable.VBase;
                    if (0 <= vIndex && vIndex < TextFileTable.VCount)
                    {
                        return TextFileTable.SBase + ((lIndex * TextFileTable.VCount) + vIndex) * TextFileTable.TCount;
                    }
                }
            }

            int tIndex = first - TextFileTable.SBase;
            // A syllable index divisible by 28 has no trailing jamo yet; the strict lower bound on
            // lastTindex rejects TBase itself.
            if (0 <= tIndex && tIndex < TextFileTable.SCount && tIndex % TextFileTable.TCount == 0)
            {
                int lastTindex = second - TextFileTable.TBase;
                if (0 < lastTindex && lastTindex < TextFileTable.TCount)
                {
                    return first + lastTindex;
                }
            }

            return -1;
        }

        #endregion
    }
}
