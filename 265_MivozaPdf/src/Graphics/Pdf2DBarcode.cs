/*
 * Base for two-dimensional barcodes. The payload comes from raw bytes when BinaryData is set, and
 * otherwise from the inherited data value encoded through BitmapManager.Instance. The constructor
 * clears data and sets the default module dimensions.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
    public abstract class Pdf2DBarcode : PdfBarcode
    {
        protected byte[] binaryData;
        public Pdf2DBarcode()
        {
            data = null;
            xDimension = 0.8640000224113464;
            yDimension = 9;
        }

        public byte[] BinaryData
        {
            get { return binaryData; }
            set { binaryData = value; }
        }

        /// <summary>
        /// Returns null when neither source is set.
        /// </summary>
        protected byte[] GetData()
        {
            if (binaryData != null)
            {
                return binaryData;
            }

            if (data != null)
            {
                return BitmapManager.Instance.Encode(data);
            }

            return null;
        }
        protected internal override bool ValidateData(string rawData)
        {
            return true;
        }
    }
}
