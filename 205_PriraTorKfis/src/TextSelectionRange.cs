/*
 * Text span given by start and length, e.g. start 4 and length 3 give End 7.
 */
namespace PriraTor.Kfis
{
    public class TextSelectionRange
    {
        public int Start { get; set; }

        public int Length { get; set; }

        public int End => Start + Length;
    }
}
