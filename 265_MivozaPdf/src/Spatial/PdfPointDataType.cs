namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Represents identifier for array bound coordinate system data.
    /// </summary>
    public enum PdfPointDataType
    {
        /// <summary>
        /// Latitude.
        /// </summary>
        Latitude = 0,
        /// <summary>
        /// Longitude.
        /// </summary>
        Longitude = 1,
        /// <summary>
        /// Altitude.
        /// </summary>
        Altitude = 2
    }
}
