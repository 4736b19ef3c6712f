using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Defines the <see cref="MemoryProvider" />
    /// </summary>
    internal class MemoryProvider : OtfTable
    {

        /// <summary>
        /// Defines the versionToken
        /// </summary>
        private ushort versionToken;

        /// <summary>
        /// Defines the optionsSet
        /// </summary>
        private MemoryEditor optionsSet;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryProvider"/> class.
        /// </summary>
        public MemoryProvider()
        {

        }

        /// <summary>
        /// The Read
        /// </summary>
        /// <param name="addressPosition">The addressPosition<see cref="Stream"/></param>
        /// <param name="activeWrapper">The activeWrapper<see cref="uint"/></param>
        /// <returns>The <see cref="MemoryProvider"/></returns>
        internal static MemoryProvider Read(Stream addressPosition, uint activeWrapper)
        {
            MemoryProvider lineFlag = new MemoryProvider();
            lineFlag.versionToken = OtfTable.ReadUInt16(addressPosition, ref lineFlag.isValid);
            /// <summary>
            /// Defines the eventToken
            /// </summary>
            ushort eventToken = OtfTable.ReadUInt16(addressPosition, ref lineFlag.isValid);

            // A zero offset means no anchor, and the stream is then already past the record.
            if (eventToken != 0)
            {
                /// <summary>
                /// Defines the limitCount
                /// </summary>
                long limitCount = addressPosition.Position;
                /// <summary>
                /// Defines the logAddress
                /// </summary>
                long logAddress = addressPosition.Seek(activeWrapper + eventToken, SeekOrigin.Begin);
                lineFlag.optionsSet = MemoryEditor.SelectNode(addressPosition);
                // The position is restored so the next record is read in sequence. Without it, the
                // array loop would read from inside the anchor.
                addressPosition.Position = limitCount;
            }
            return lineFlag;
        }
    }
}
