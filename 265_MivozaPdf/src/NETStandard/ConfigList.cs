/*
 * Reads a fixed block of eight 16-bit values from the current stream position. The first four are
 * kept as signed values, and the last four are read only to advance the stream. No format word is
 * consulted, so every instance consumes the same 16 bytes.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    internal class ConfigList : OtfTable
    {
        private short rootLog;
        private short filterSet;
        private short currentGenerator;
        private short filterPosition;

        public ConfigList()
        {

        }

        internal static ConfigList Read(Stream addressPosition)
        {
            ConfigList instance = new ConfigList();
            
            instance.rootLog = OtfTable.ReadInt16(addressPosition, ref instance.isValid);
            instance.filterSet = OtfTable.ReadInt16(addressPosition, ref instance.isValid);
            instance.currentGenerator = OtfTable.ReadInt16(addressPosition, ref instance.isValid);
            instance.filterPosition = OtfTable.ReadInt16(addressPosition, ref instance.isValid);
            // These four values are consumed without being stored, leaving the stream just past
            // the record for the next reader.
            OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort i3 = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            return instance;
        }
    }
}
