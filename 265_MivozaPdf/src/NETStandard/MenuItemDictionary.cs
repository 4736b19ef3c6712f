/*
 * Reads a pair adjustment subtable in which each covered first glyph owns a set of records. Read
 * reads the header and one offset per set. It then seeks to each set and reads its record count
 * and that many DockingPaneCollection records, each with a leading glyph id. The coverage table is
 * read last, from start + coverage offset.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    internal class MenuItemDictionary : AssemblyInvoker
    {
        /// <summary>
        /// One row of records per set, in the order of the offsets.
        /// </summary>
        private DockingPaneCollection[][] captionHeader;

        internal MenuItemDictionary()
        {

        }

        internal static MenuItemDictionary Read(Stream addressPosition)
        {
            long disposeSurface = addressPosition.Position;

            MenuItemDictionary instance = new MenuItemDictionary();
            instance.rootLine = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort coverageOffset = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            instance.addressToken = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            instance.firstSyncObject = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort markLigatureCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort[] pairSetOffsets = new ushort[markLigatureCount];
            // All set offsets are read before any seek, because seeking moves the stream away from
            // the offset list.
            for (int markI = 0; markI < markLigatureCount; markI++)
            {
                pairSetOffsets[markI] = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            }
            
            instance.captionHeader = new DockingPaneCollection[markLigatureCount][];
            for (int markI = 0; markI < markLigatureCount; markI++)
            {
                // Set offsets are relative to disposeSurface; with start 200 and offset 40 the set
                // is read at 240.
                addressPosition.Seek(disposeSurface + pairSetOffsets[markI], SeekOrigin.Begin);
                ushort recordCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
                instance.captionHeader[markI] = new DockingPaneCollection[recordCount];

                for (int curLigState = 0; curLigState < recordCount; curLigState++)
                {
                    // Passing true makes each record begin with a glyph id, stored in firstName
                    // before the value blocks.
                    instance.captionHeader[markI][curLigState] = DockingPaneCollection.Read(addressPosition, true, instance.addressToken, instance.firstSyncObject);
                }
            }

            if (coverageOffset > 0)
            {
                long currentSegment = addressPosition.Seek(disposeSurface + coverageOffset, SeekOrigin.Begin);
                instance.handlerSet = ReferenceQueue.Read(addressPosition);
            }

            return instance;
        }

        public virtual string GetLookupDescription()
        {
            return "Pair adjustment lookup - format 1";
        }
    }
}
