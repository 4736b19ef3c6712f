/*
 * Applies an optional scale and then an optional offset to each recognition word in place, as an
 * extension on a sequence that may be null.
 */
using System.Drawing;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Recognition;

internal static class RecognitionWordsTransform
{
    public static void OffsetAndScale(this IEnumerable<RecognitionWord>? words, Point offset, SizeF scale)
    {
        // A scale factor of zero or below counts as 1, so (0, 2) scales only heights by 2. Words
        // are scaled before they are offset, so the offset itself is never scaled.
        if (scale.Width <= 0)
            scale.Width = 1;
        if (scale.Height <= 0)
            scale.Height = 1;
        bool offsetWords = !offset.IsEmpty;
        bool scaleWords = scale.Width != 1 || scale.Height != 1;
        if (words is not null && (offsetWords || scaleWords))
        {
            foreach (RecognitionWord word in words)
            {
                if (scaleWords)
                    word.Scale(scale.Width, scale.Height);
                if (offsetWords)
                    word.Offset(offset);
            }
        }
    }
}
