/*
 * Reads a block made of two 16-bit values, a 32-bit byte count and that many bytes, and keeps them
 * behind settable properties. The byte buffer is sized from the declared count but never larger
 * than what remains in the stream. The validity flag is cleared when the count had to be cut down.
 * Unlike the other tables shown, the constructor sets no tag.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    internal partial class ComponentConverter : OtfTable
    {
        private ushort lineList;

        private ushort parentUrl;

        private uint rootId;

        private byte[] previousWindow;

        internal ComponentConverter()
        {

        }

        internal ushort EnableBuilder
        {
            get
            {
                return lineList;
            }

            set
            {
                lineList = value;
            }
        }
        
        internal ushort OpenDialog
        {
            get
            {
                return parentUrl;
            }

            set
            {
                parentUrl = value;
            }
        }

        internal uint BatchBuildSymbol
        {
            get
            {
                return rootId;
            }

            set
            {
                rootId = value;
            }
        }

        internal byte[] SplitAction
        {
            get
            {
                return previousWindow;
            }

            set
            {
                previousWindow = value;
            }
        }

        /// <summary>
        /// activeWrapper is an int here. Only a positive value triggers the bounds check, which is
        /// measured from the current position.
        /// </summary>
        internal static ComponentConverter Read(Stream addressPosition, int activeWrapper)
        {
            ComponentConverter result = new ComponentConverter();
            if (activeWrapper > 0)
            {
                result.IsValid = (addressPosition.Position + activeWrapper) <= addressPosition.Length;
            }
            result.lineList = ReadUInt16(addressPosition, ref result.isValid);
            result.parentUrl = ReadUInt16(addressPosition, ref result.isValid);
            result.rootId = ReadUInt32(addressPosition, ref result.isValid);
            // Measured after the header reads. The clamp to zero covers a position that is already
            // past the end of the stream.
            long remaining = addressPosition.Length - addressPosition.Position;
            if (remaining < 0)
            {
                remaining = 0;
            }
            // Example: rootId 500 with 120 bytes remaining marks the table invalid and allocates
            // 120 bytes, while rootId 80 allocates exactly 80.
            if (result.rootId > remaining)
            {
                result.isValid = false;
                result.previousWindow = new byte[remaining];
            }
            else
            {
                result.previousWindow = new byte[result.rootId];
            }
            NavigateProcess(addressPosition, result.previousWindow, ref result.isValid);
            return result;
        }
    }
}
