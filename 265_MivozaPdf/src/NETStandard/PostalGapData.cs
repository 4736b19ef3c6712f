// Missing from the shipped part: written for the build from its callers. The bar codes of a
// postal barcode symbol (each gap value selects a bar shape).
namespace Mivoza.Pdf.NETStandard
{
    public class PostalGapData : GapData
    {
        public PostalGapData(char symbol, int value, params int[] gaps)
            : base(symbol, value, gaps)
        {
        }
    }
}
