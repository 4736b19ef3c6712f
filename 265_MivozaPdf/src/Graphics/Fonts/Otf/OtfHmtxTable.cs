/*
 * Reads a run of per-entry horizontal advances and keeps both the raw values and copies scaled to
 * a 1000-unit basis, rounded to the nearest integer. The number of entries and the divisor both
 * come from the caller, not from this table.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    // Horizontal metrics table
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OtfHmtxTable : OtfTable
    {
        private ushort[] scaledAdvanceWidths;

        private ushort[] advanceWidths;

        internal OtfHmtxTable()
        {
            // Fixed tag value that identifies this table kind to the OtfTable base.
            tag = 0x686D7478;
        }

        internal ushort[] ScaledAdvanceWidths
        {
            get
            {
                return scaledAdvanceWidths;
            }

            set
            {
                scaledAdvanceWidths = value;
            }
        }

        internal ushort[] AdvanceWidths
        {
            get
            {
                return advanceWidths;
            }

            set
            {
                advanceWidths = value;
            }
        }

        /// <summary>
        /// Reads activeSyncObject entries, each a uint16 advance followed by an int16 bearing. The
        /// bearing is read into a local so the next entry starts at the right position.
        /// previousValues is the divisor used for scaling.
        /// </summary>
        internal static OtfHmtxTable Read(Stream addressPosition, uint activeWrapper, int activeSyncObject, int previousValues)
        {
            long offsetBeforeRead = addressPosition.Position;
            OtfHmtxTable result = new OtfHmtxTable();
            if (activeWrapper > 0)
            {
                result.IsValid = offsetBeforeRead + activeWrapper <= addressPosition.Length;
            }
            result.scaledAdvanceWidths = new ushort[activeSyncObject];
            result.advanceWidths = new ushort[activeSyncObject];
            for (int i = 0; i < activeSyncObject; i++)
            {
                result.advanceWidths[i] = ReadUInt16(addressPosition, ref result.isValid);
                // Adding 0.5 before the truncating cast rounds half up: advance 1229 with divisor
                // 2048 gives 600.098 + 0.5, which is stored as 600.
                result.scaledAdvanceWidths[i] = (ushort)((result.advanceWidths[i] * 1000d / previousValues) + 0.5d);
                short leftSideBearing = ReadInt16(addressPosition, ref result.isValid);
            }
            return result;
        }
    }
}
