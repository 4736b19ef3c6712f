/*
 * Reads a format 1 single adjustment subtable. One ConfigList, shared by every covered glyph,
 * follows the header directly. The coverage table is read afterwards from start + coverage offset,
 * so the header and record must be read before the seek moves the stream.
 */
using System;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    internal class FileResolver : DialogSet
    {
        private ConfigList lockMap;
        
        internal FileResolver()
        {

        }

        internal static FileResolver Read(Stream addressPosition)
        {
            long disposeSurface = addressPosition.Position;

            FileResolver instance = new FileResolver();
            instance.rootLine = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort coverageOffset = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            instance.logInitialized = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            // Read in place right after the value format word, while the stream still sits there.
            instance.lockMap = ConfigList.Read(addressPosition);

            if (coverageOffset > 0)
            {
                long currentSegment = addressPosition.Seek(disposeSurface + coverageOffset, SeekOrigin.Begin);
                instance.handlerSet = ReferenceQueue.Read(addressPosition);
            }

            return instance;
        }

        public virtual string GetLookupDescription()
        {
            return "Single adjustment lookup - format 1";
        }
    }
}
