using System.ComponentModel;

namespace Drarivan.BarcodeXpressSdk
{
    /// <summary>
    /// Controls the way the barcode text is displayed in the resulting barcode image created by the barcode writer.
    /// </summary>
    [Browsable(true)]
    public enum ShowTextInfo
    {
        /// <summary>
        /// Do not show barcode text in the barcode image.
        /// </summary>
        None,
        /// <summary>
        /// Only the barcode value (from the Value property of the barcode writer) will be shown
        /// </summary>
        Value,
        /// <summary>
        /// Both the barcode value and checksum will be shown.
        /// </summary>
        ValueAndCheckSum,
        /// <summary>
        /// The barcode text will be split and shown over two lines. The barcode value will be shown on the first line
        /// and the barcode checksum value will be shown on the second line.
        /// </summary>
        All
    }
}
