using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Defines the <see cref="VectorSettings" />
    /// </summary>
    internal class VectorSettings : OtfTable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VectorSettings"/> class.
        /// </summary>
        public VectorSettings()
        {

        }

        /// <summary>
        /// The Read
        /// </summary>
        /// <param name="addressPosition">The addressPosition<see cref="Stream"/></param>
        /// <returns>The <see cref="MemoryProvider[]"/></returns>
        internal static MemoryProvider[] Read(Stream addressPosition)
        {
            /// <summary>
            /// Defines the lineFlag
            /// </summary>
            MemoryProvider[] lineFlag = null;
            /// <summary>
            /// Defines the isValid
            /// </summary>
            bool isValid = true;

            /// <summary>
            /// Defines the Current
            /// </summary>
            uint Current = (uint)addressPosition.Position;
            /// <summary>
            /// Defines the timerTotal
            /// </summary>
            ushort timerTotal = OtfTable.ReadUInt16(addressPosition, ref isValid);
            // A count of zero gives an empty array, not null.
            lineFlag = new MemoryProvider[timerTotal];

            for (ushort recordIndex = 0; recordIndex < timerTotal; recordIndex++)
                lineFlag[recordIndex] = MemoryProvider.Read(addressPosition, Current);

            return lineFlag;
        }
    }
}
