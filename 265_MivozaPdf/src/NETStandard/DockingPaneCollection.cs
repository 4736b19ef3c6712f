/*
 * Reads one adjustment record: an optional leading glyph id followed by up to two ConfigList
 * blocks. The caller's arguments, not data in the record, decide which parts are present. A record
 * with a glyph id and both arguments nonzero therefore takes 2 + 16 + 16 = 34 bytes.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    internal class DockingPaneCollection : OtfTable
    {
        private ushort firstName;
        private ConfigList previousNode;
        private ConfigList firstValues;
        
        public DockingPaneCollection()
        {

        }

        internal static DockingPaneCollection Read(Stream addressPosition, bool activeWrapper, ushort activeSyncObject, ushort previousValues)
        {
            DockingPaneCollection instance = new DockingPaneCollection();

            if (activeWrapper == true)
            {
                // The leading ushort is stored in firstName only when the caller asks for it.
                instance.firstName = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            }
            
            if (activeSyncObject != 0)
            {
                instance.previousNode = ConfigList.Read(addressPosition);
            }
            
            if (previousValues != 0)
            {
                instance.firstValues = ConfigList.Read(addressPosition);
            }
            
            return instance;
        }
    }
}
