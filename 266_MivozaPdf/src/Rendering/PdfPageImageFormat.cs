namespace Mivoza.Pdf.Rendering
{
    /// <summary>
    /// Represents the file formats in which Mivoza.Pdf can save the rendered PDF page when the PdfFixedDocument.SaveAsPageImage method is used.
    /// </summary>
    public enum PdfPageImageFormat
    {
        /// <summary>
        /// The page image is saved as an uncompressed TIFF file.
        /// </summary>
        Tiff,

        /// <summary>
        /// The page image is saved as a ZIP compressed TIFF file.
        /// </summary>
        TiffZipCompressed,

        /// <summary>
        /// The page image is saved as an LZW compressed TIFF file.
        /// </summary>
        TiffLzwCompressed,

        /// <summary>
        /// The page image is saved as a PNG file.
        /// </summary>
        Png,

        /// <summary>
        /// The page image is saved in the raw format. The actual format depends on the operating system.<para>
        /// For Windows, the rendering device operates with the Bmp format using the System.Drawing.Bitmap.Save method.</para><para>
        /// For Silverlight, the rendering device operates with WritableBitmap.</para><para>
        /// For Linux, Mac OS X, Android, and iOS, the rendering device operates with the PNG format.
        /// </para>
        /// </summary>
        Raw
    ,
        TIFF = Tiff,
        TIFFLZW = TiffLzwCompressed,
}
}
