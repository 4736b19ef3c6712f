/*
 * Base for Data Matrix encoders; the default Encode returns null.
 */
namespace Mivoza.Pdf.NETStandard
{
    internal class DataMatrixEncoder
    {
        public DataMatrixEncoder()
        {
        }

        internal virtual byte[] Encode(byte[] data)
        {
            return null;
        }
    }
}
