/*
 * Reads a table as an opaque byte block of a declared length from a stream. The block is clamped
 * to what the stream still holds, and the validity flag records whether the declared length fit.
 * Two further values sit behind settable properties, but Read does not fill them.
 */
using System;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public partial class OtfGlyfTable : OtfTable
    {
        private uint queryCollection;

        private ushort addressMap;

        internal OtfGlyfTable()
        {
            // Fixed tag value that identifies this table kind to the OtfTable base.
            tag = 0x676C7966;
        }

        internal uint CloseMenu
        {
            get
            {
                return queryCollection;
            }

            set
            {
                queryCollection = value;
            }
        }

        internal ushort CheckNode
        {
            get
            {
                return addressMap;
            }

            set
            {
                addressMap = value;
            }
        }

        /// <summary>
        /// Reads from the current stream position, so the caller must place the stream at the table
        /// start first.
        /// </summary>
        internal static OtfGlyfTable Read(Stream addressPosition, uint activeWrapper)
        {
            long offsetBeforeRead = addressPosition.Position;
            OtfGlyfTable result = new OtfGlyfTable();
            if (activeWrapper > 0)
            {
                result.IsValid = offsetBeforeRead + activeWrapper <= addressPosition.Length;
            }
            // Max(0, …) keeps the count non-negative when the position is already past the end,
            // and the int.MaxValue cap keeps the cast and array size in range. Example: length
            // 1000, position 900 and activeWrapper 200 give available 100 and count 100, so the
            // flag is cleared and only 100 bytes are read.
            long available = Math.Max(0L, addressPosition.Length - offsetBeforeRead);
            int count = (int)Math.Min(Math.Min((long)activeWrapper, available), int.MaxValue);
            if (count < activeWrapper)
            {
                result.isValid = false;
            }
            result.tableData = new byte[count];
            ReadBytes(addressPosition, result.tableData, ref result.isValid);
            return result;
        }
    }
}
