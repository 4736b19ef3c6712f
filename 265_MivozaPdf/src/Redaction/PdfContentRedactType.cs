using System;

namespace Mivoza.Pdf.Redaction
{
    /// <summary>
    /// Flags of redaction type that is applied to the page content
    /// </summary>
    [Flags]
    public enum PdfContentRedactType
    {
        /// <summary>
        /// Delete text characters that overlay with redaction region.
        /// </summary>
        Text = 0x00000001,
        /// <summary>
        /// Delete images in page content that overlay with redaction region.
        /// </summary>
        Image = 0x00000002,
    }
}
