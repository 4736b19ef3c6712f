/*
 * Converts a string to canonically composed form in three passes. Each char is first expanded:
 * Hangul syllables by arithmetic, other chars through a sorted lookup table. Runs of combining
 * marks are then sorted by combining class. Finally, each char is merged into the nearest
 * preceding starter wherever a pair composition exists. DisconnectDomain runs these passes in
 * order over one StringBuilder edited in place, and the order matters because the composition step
 * reads neighbouring classes to decide blocking.
 */
using System.Text;

namespace Mivoza.Pdf.NETStandard
{
    internal class FunctionList
    {
        #region Constants
        const int HangulSyllableBase = 0xAC00;
        const int LeadingBase = 0x1100;
        const int VowelBase = 0x1161;
        const int TrailingBase = 0x11A7;

        const int LeadingCount = 19;
        const int VowelCount = 21;
        const int TrailingCount = 28;

        /// <summary>
        /// 21 × 28 = 588 syllables share each leading jamo, and 19 × 588 = 11172 syllables in all,
        /// so the last one is 0xAC00 + 11171 = 0xD7A3.
        /// </summary>
        static readonly int vowelTrailingCount = VowelCount * TrailingCount;
        static readonly int syllableCount = LeadingCount * vowelTrailingCount;
        #endregion
        #region Methods
        internal static string DisconnectDomain(string text)
        {
            StringBuilder output = new StringBuilder();
            int index = 0;
            while (index < text.Length)
            {
                char c = text[index];
                // The tested range runs to 0xD7AF, past the last syllable 0xD7A3; DecomposeHangul
                // returns those extra chars unchanged.
                if (c >= HangulSyllableBase && c <= 0xD7AF)
                    output.Append(DecomposeHangul(c));
                else
                {
                    int decomposition = GetDecompositionIndex(c);
                    if (decomposition == -1)
                        output.Append(c);
                    else
                        output.Append(OutlineManager.addressPosition[decomposition]);
                }
                index++;
            }
            // Reordering must precede composition so that blocking below sees marks in ascending
            // class order.
            ReorderCombiningMarks(output);
            int lastClass = 0;
            // starterPosition is the index of the latest class-0 char, which is the only char
            // anything is composed into; lastClass is the class of the char just before position.
            int starterPosition = 0;
            int position = 0;
            int length = output.Length;
            while (position < length)
            {
                int combiningClass = GetCombiningClass(output[position]);
                // A pair is tried when the previous char is a starter or has a class different
                // from the current one, so a mark directly after an equal-class mark is never
                // merged.
                if ((position > 0) && ((lastClass == 0) || (lastClass != combiningClass)))
                {
                    char starter = output[starterPosition];
                    char current = output[position];
                    int composed = ComposePair(starter, current);
                    if (composed != -1)
                    {
                        output[starterPosition] = (char)composed;
                        output.Remove(position, 1);
                        // The merged char was removed, so stepping back and then forward leaves
                        // position on the same index, which now holds the next char; lastClass is
                        // rebuilt from the new left neighbour, or 0 when that neighbour is the
                        // starter itself.
                        position--;
                        length = output.Length;
                        if (position == starterPosition)
                            lastClass = 0;
                        else
                            lastClass = GetCombiningClass(output[position - 1]);

                        position++;
                        continue;
                    }
                }
                if (combiningClass == 0)
                    starterPosition = position;

                lastClass = combiningClass;
                position++;
            }
            return output.ToString();
        }
        #endregion
        #region Static Members
        static int GetDecompositionIndex(char c)
        {
            int low = 0;
            // Binary search over a flat array of key/value pairs sorted by key; high is the
            // exclusive pair count. With 4 pairs the first probe is pair 2 at array slots 4 and 5.
            int high = PackageService.addressPosition.Length / 2;
            while (true)
            {
                int middle = (low + high) / 2;
                int key = PackageService.addressPosition[middle * 2];
                if (c == key)
                    return PackageService.addressPosition[(middle * 2) + 1];

                // When middle equals low, the only remaining candidate was just compared and did
                // not match.
                if (middle == low)
                    return -1;

                if (c > key)
                    low = middle;
                else
                    high = middle;
            }
        }
        static int GetCombiningClass(char c)
        {
            // Two-level lookup: the high byte picks a page slot, and -1 there means every char in
            // that page has class 0.
            int page = c >> 8;
            int offset = c & 0xFF;
            int pageIndex = FunctionFactory.activeWrapper[page];
            if (pageIndex > -1)
                return FunctionFactory.addressPosition[pageIndex, offset];

            return 0;
        }
        static void ReorderCombiningMarks(StringBuilder text)
        {
            bool sorted = false;
            // Passes repeat until one makes no swap; each out-of-order mark is bubbled left.
            while (!sorted)
            {
                sorted = true;
                int previousClass = 0;
                if (text.Length > 0)
                    previousClass = GetCombiningClass(text[0]);

                int index = 0;
                int length = text.Length - 1;
                while (index < length)
                {
                    int currentClass = GetCombiningClass(text[index + 1]);
                    if ((currentClass != 0) && (previousClass > currentClass))
                    {
                        for (int i = index + 1; i > 0; i--)
                        {
                            // Bubbling stops at any char whose class is not larger, so starters
                            // are never crossed and equal-class marks keep their order.
                            if (GetCombiningClass(text[i - 1]) <= currentClass)
                                break;

                            char ch = text[i];
                            text[i] = text[i - 1];
                            text[i - 1] = ch;
                            sorted = false;
                        }
                        // After the move, index+1 holds the larger class, which becomes the left
                        // side of the next comparison.
                        currentClass = previousClass;
                    }
                    previousClass = currentClass;
                    index++;
                }
            }
        }
        static int GetCompositionIndex(char c)
        {
            // Chars in pages beyond the table have no composition entry.
            if ((c >> 8) >= DeviceSite.nextColor.Length)
                return -1;

            int pageIndex = DeviceSite.nextColor[c >> 8];
            if (pageIndex == -1)
                return -1;

            return DeviceSite.optionsList[pageIndex, c & 0xFF];
        }
        static int ComposePair(char first, char second)
        {
            int hangul = ComposeHangul(first, second);
            if (hangul != -1)
                return hangul;

            // Index ranges select a table: from handlerLength up to outputCache, a first char with
            // exactly one partner; from outputCache up, a second char with one partner; below
            // previousValues a row and from previousValues up to handlerLength a column of a 2D
            // table.
            int firstIndex = GetCompositionIndex(first);
            if ((firstIndex >= DeviceSite.handlerLength) && (firstIndex < DeviceSite.outputCache))
            {
                if (second == DeviceSite.activeWrapper[firstIndex - DeviceSite.handlerLength, 0])
                    return DeviceSite.activeWrapper[firstIndex - DeviceSite.handlerLength, 1];
                return -1;
            }
            int secondIndex = GetCompositionIndex(second);
            if (secondIndex >= DeviceSite.outputCache)
            {
                if (first == DeviceSite.activeSyncObject[secondIndex - DeviceSite.outputCache, 0])
                    return DeviceSite.activeSyncObject[secondIndex - DeviceSite.outputCache, 1];
                return -1;
            }
            if ((((firstIndex >= 0) && (firstIndex < DeviceSite.previousValues)) && (secondIndex >= DeviceSite.previousValues)) && (secondIndex < DeviceSite.handlerLength))
            {
                int column = secondIndex - DeviceSite.previousValues;
                char[] row = DeviceSite.addressPosition[firstIndex];
                if (column < row.Length)
                {
                    char ch = row[column];
                    // A zero cell means this first/second pair has no composition.
                    if (ch == '\0')
                        return -1;

                    return ch;
                }
            }
            return -1;
        }
        static string DecomposeHangul(char c)
        {
            // For 0xAC01 the index is 1: leading 0x1100, vowel 0x1161 + (1 % 588) / 28 = 0x1161,
            // trailing 0x11A7 + 1 = 0x11A8.
            int syllableIndex = c - HangulSyllableBase;
            if ((syllableIndex < 0) || (syllableIndex >= syllableCount))
                return c.ToString();

            StringBuilder builder = new StringBuilder();
            int leading = LeadingBase + (syllableIndex / vowelTrailingCount);
            int vowel = VowelBase + ((syllableIndex % vowelTrailingCount) / TrailingCount);
            int trailing = TrailingBase + (syllableIndex % TrailingCount);
            builder.Append((char)leading);
            builder.Append((char)vowel);
            // A trailing offset of 0 means no final consonant, so 0xAC00 yields only two chars.
            if (trailing != TrailingBase)
                builder.Append((char)trailing);

            return builder.ToString();
        }
        static int ComposeHangul(char first, char second)
        {
            // Leading plus vowel forms an LV syllable: 0x1100 with 0x1161 gives 0xAC00 + (0 × 21 +
            // 0) × 28 = 0xAC00.
            int leadingIndex = first - LeadingBase;
            if (0 <= leadingIndex)
            {
                if (leadingIndex < LeadingCount)
                {
                    int vowelIndex = second - VowelBase;
                    if ((0 <= vowelIndex) && (vowelIndex < VowelCount))
                        return (HangulSyllableBase + (((leadingIndex * VowelCount) + vowelIndex) * TrailingCount));
                }
            }
            int syllableIndex = first - HangulSyllableBase;
            // Only a syllable with no trailing part (index divisible by 28) accepts a trailing
            // jamo; offsets 1 to 27 are added directly, so 0xAC00 with 0x11A8 gives 0xAC01.
            if (((0 <= syllableIndex) && (syllableIndex < syllableCount)) && (syllableIndex % TrailingCount == 0))
            {
                int trailingIndex = second - TrailingBase;
                if ((0 < trailingIndex) && (trailingIndex < TrailingCount))
                    return (first + trailingIndex);
            }
            return -1;
        }
        #endregion
    }
}
