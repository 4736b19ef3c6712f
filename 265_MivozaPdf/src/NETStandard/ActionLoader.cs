/*
 * Reads a table made of a 16-bit header value, a 16-bit record count and that many records. Each
 * record is parsed by FileSerializer.Read, starting where the previous one ended. ResolveGroup
 * then reports whether any record has HideProcess set.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    internal class ActionLoader : OtfTable
    {
        private ushort queryCollection;

        private FileSerializer[] namePosition;

        internal ActionLoader()
        {
            // Fixed tag value that identifies this table kind to the OtfTable base.
            tag = 0x6B65726E;
        }

        internal FileSerializer[] ChangeTextFile
        {
            get
            {
                return namePosition;
            }
        }

        /// <summary>
        /// Scans the records in order and stops at the first with HideProcess true; an empty array
        /// gives false.
        /// </summary>
        internal bool ResolveGroup
        {
            get
            {
                for (int i = 0; i < namePosition.Length; i++)
                {
                    if (namePosition[i].HideProcess == true)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Each record is read with a declared length of 0, as the other nested reads here are, and
        /// activeSyncObject is passed unchanged to every record.
        /// </summary>
        internal static ActionLoader Read(Stream addressPosition, uint activeWrapper, ushort activeSyncObject)
        {
            long offsetBeforeRead = addressPosition.Position;
            ActionLoader result = new ActionLoader();
            if (activeWrapper > 0)
            {
                result.IsValid = offsetBeforeRead + activeWrapper <= addressPosition.Length;
            }
            result.queryCollection = ReadUInt16(addressPosition, ref result.isValid);
            ushort lookupCount = ReadUInt16(addressPosition, ref result.isValid);
            result.namePosition = new FileSerializer[lookupCount];
            for (int i = 0; i < lookupCount; i++)
            {
                result.namePosition[i] = FileSerializer.Read(addressPosition, 0, activeSyncObject);
            }
            return result;
        }
    }
}
