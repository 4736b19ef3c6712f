// Missing from the shipped part: written for the build from its callers. The pattern of one
// barcode symbol: its character, its value, and the widths of its bars and spaces in modules
// (bars at even indices).
using System.Linq;

namespace Mivoza.Pdf.NETStandard
{
    public class GapData
    {
        public GapData(char symbol, int value, params int[] gaps)
        {
            Symbol = symbol;
            Value = value;
            Gaps = gaps ?? new int[0];
        }

        public char Symbol { get; }

        public int Value { get; }

        public int[] Gaps { get; }

        /// <summary>The symbol's width in modules times the factor.</summary>
        public double GetOffsetAdvance(double factor) => Gaps.Sum() * factor;
    }
}
