using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Defines the <see cref="PackageDesigner" />
    /// </summary>
    internal class PackageDesigner
    {
        /// <summary>
        /// Defines the addressPosition
        /// </summary>
        internal const ushort addressPosition = 1;

        /// <summary>
        /// Defines the activeWrapper
        /// </summary>
        internal const ushort activeWrapper = 2;

        /// <summary>
        /// Defines the activeSyncObject
        /// </summary>
        internal const ushort activeSyncObject = 3;

        /// <summary>
        /// Defines the previousValues
        /// </summary>
        internal const ushort previousValues = 4;

        /// <summary>
        /// Defines the handlerLength
        /// </summary>
        internal const ushort handlerLength = 5;

        /// <summary>
        /// Defines the outputCache
        /// </summary>
        internal const ushort outputCache = 6;

        /// <summary>
        /// Defines the nextColor
        /// </summary>
        internal const ushort nextColor = 7;

        /// <summary>
        /// Defines the optionsList
        /// </summary>
        internal const ushort optionsList = 8;

        /// <summary>
        /// Defines the windowCache
        /// </summary>
        internal const ushort windowCache = 9;

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageDesigner"/> class.
        /// </summary>
        public PackageDesigner()
        {

        }
    }
}
