/*
 * Holds a table of ushort values that QuoteVector reads by index, returning 0 for any index above
 * range.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class NodeType
    {
        internal uint low;
        internal ushort[] high;
        internal ushort[] value;
        internal uint range;

        public NodeType()
        {
        }

        internal ushort QuoteVector(ushort index)
        {
            ushort result = 0;

            if (index <= range)
                result = value[index];

            return result;
        }
    }
}
