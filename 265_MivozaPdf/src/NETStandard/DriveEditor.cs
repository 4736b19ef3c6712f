using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// The <see cref="DriveEditor"/> base class
    /// </summary>
    internal class DriveEditor : OtfTable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DriveEditor"/> class.
        /// </summary>
        public DriveEditor()
        { }
    }
}
