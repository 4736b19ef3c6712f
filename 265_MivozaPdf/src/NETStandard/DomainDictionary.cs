/*
 * Reads a format 2 single adjustment subtable. The header holds the format, the coverage offset,
 * the value format and a record count. That many ConfigList records follow one after another, and
 * the coverage table is then read by seeking to start + coverage offset.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    internal partial class DomainDictionary : DialogSet
    {
        private ConfigList[] windowDisposed;
        
        internal DomainDictionary()
        {

        }

        internal static DomainDictionary Read(Stream addressPosition)
        {
            long disposeSurface = addressPosition.Position;
            DomainDictionary instance = new DomainDictionary();
            instance.rootLine = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort coverageOffset = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            // logInitialized keeps the value format word, but ConfigList.Read ignores it and
            // always consumes 16 bytes per record.
            instance.logInitialized = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort usage = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            // A count of zero gives an empty array and reads no records.
            instance.windowDisposed = new ConfigList[usage];
            for (int i = 0; i < usage; i++)
            {
                instance.windowDisposed[i] = ConfigList.Read(addressPosition);
            }

            if (coverageOffset > 0)
            {
                long wallet = addressPosition.Seek(disposeSurface + coverageOffset, SeekOrigin.Begin);
                instance.handlerSet = ReferenceQueue.Read(addressPosition);
            }

            return instance;
        }

        public virtual string GetLookupDescription()
        {
            return "Single adjustment lookup - format 2";
        }
    }
}
