/*
 * Parses a class-based pair adjustment subtable. Read keeps the start position and reads the
 * header. It then reads firstClassCount rows of secondClassCount DockingPaneCollection records
 * directly from the stream, and only afterwards seeks to the coverage table and the two class
 * definition tables. The words stored in addressToken and firstSyncObject decide whether each
 * record holds one, two or no ConfigList blocks.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    internal class ComponentOptions : AssemblyInvoker
    {
        private EditorManager cancelSet;
        private EditorManager keywordsInstance;
        /// <summary>
        /// Record matrix indexed by first class, then second class.
        /// </summary>
        private DockingPaneCollection[][] parentPath;

        internal ComponentOptions()
        {

        }

        internal static ComponentOptions Read(Stream addressPosition)
        {
            long disposeSurface = addressPosition.Position;

            ComponentOptions instance = new ComponentOptions();
            instance.rootLine = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort coverageOffset = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            instance.addressToken = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            instance.firstSyncObject = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort firstClassDefOffset = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort secondClassDefOffset = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort firstClassCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort secondClassCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);

            instance.parentPath = new DockingPaneCollection[firstClassCount][];
            // The loop stops once isValid is false, and the remaining rows stay null.
            for (int firstClassI = 0; firstClassI < firstClassCount && instance.isValid; firstClassI++)
            {
                // A row that should hold records when no bytes remain marks the table invalid.
                if (secondClassCount > 0 && addressPosition.Position >= addressPosition.Length)
                {
                    instance.isValid = false;
                    break;
                }

                instance.parentPath[firstClassI] = new DockingPaneCollection[secondClassCount];

                for (int secondClassI = 0; secondClassI < secondClassCount; secondClassI++)
                {
                    if (addressPosition.Position > addressPosition.Length)
                    {
                        instance.isValid = false;
                        break;
                    }

                    // Passing false means these records carry no leading glyph id.
                    instance.parentPath[firstClassI][secondClassI] = DockingPaneCollection.Read(addressPosition, false, instance.addressToken, instance.firstSyncObject);
                }
            }

            // The matrix is read first because it follows the header directly. The tables below
            // are reached by seeking from disposeSurface, so their order does not matter.
            if (coverageOffset > 0)
            {
                long currentSegment = addressPosition.Seek(disposeSurface + coverageOffset, SeekOrigin.Begin);
                instance.handlerSet = ReferenceQueue.Read(addressPosition);
            }

            // A zero class definition offset leaves cancelSet or keywordsInstance null.
            if (firstClassDefOffset > 0)
            {
                long nowState = addressPosition.Seek(disposeSurface + firstClassDefOffset, SeekOrigin.Begin);
                instance.cancelSet = EditorManager.SelectNode(addressPosition);
            }

            if (secondClassDefOffset > 0)
            {
                long fi = addressPosition.Seek(disposeSurface + secondClassDefOffset, SeekOrigin.Begin);
                instance.keywordsInstance = EditorManager.SelectNode(addressPosition);
            }

            return instance;
        }

        public virtual string GetLookupDescription()
        {
            return "Pair adjustment lookup - format 2";
        }
    }
}
