namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Contains available values for preferred display units.
    /// </summary>
    public enum PdfPreferredDisplayUnit
    {
        /// <summary>
        /// Metre.
        /// </summary>
        Metre = 0x00000001,
        /// <summary>
        /// Kilometre.
        /// </summary>
        Kilometre = 0x00000002,
        /// <summary>
        /// Foot.
        /// </summary>
        Foot = 0x00000003,
        /// <summary>
        /// US Foot.
        /// </summary>
        USFoot = 0x00000004,
        /// <summary>
        /// Mile.
        /// </summary>
        Mile = 0x00000005,
        /// <summary>
        /// Nautical Mile.
        /// </summary>
        NauticalMile = 0x00000006,
        /// <summary>
        /// Square Metre.
        /// </summary>
        SquareMetre = 101,
        /// <summary>
        /// Hectare.
        /// </summary>
        Hectare = 102,
        /// <summary>
        /// Square Kilometre.
        /// </summary>
        SquareKilometre = 103,
        /// <summary>
        /// Square US Foot.
        /// </summary>
        SquareUSFoot = 104,
        /// <summary>
        /// Acre.
        /// </summary>
        Acre = 105,
        /// <summary>
        /// Square Mile.
        /// </summary>
        SquareMile = 106,
        /// <summary>
        /// Degree.
        /// </summary>
        Degree = 201,
        /// <summary>
        /// Grad.
        /// </summary>
        Grad = 202,
    }
}
