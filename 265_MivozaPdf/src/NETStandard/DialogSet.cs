/*
 * Base for single adjustment subtables. Read peeks at the format word, rewinds two bytes, and
 * passes the stream to FileResolver for format 1 or DomainDictionary for format 2. Those readers
 * reread the format into rootLine and take their offsets from the rewound position. An unknown
 * format or a failed first read returns null.
 */
using System.IO;


namespace Mivoza.Pdf.NETStandard
{
    internal class DialogSet : DriveEditor
    {
        protected ushort rootLine;
        protected ushort logInitialized;
        /// <summary>
        /// Coverage table filled by the subclass readers; it stays null when their coverage offset
        /// is zero.
        /// </summary>
        protected ReferenceQueue handlerSet;

        public DialogSet()
        {

        }

        internal ushort DisposePartition
        {
            get
            {
                return this.rootLine;
            }
            set
            {
                this.rootLine = value;
            }
        }

        internal static DialogSet Read(Stream addressPosition)
        {
            long startPosition = addressPosition.Position;

            DialogSet instance = null;

            bool formatValid = true;

            ushort format = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16(addressPosition, ref formatValid);
            if (formatValid == true)
            {
                // The rewind lets the subclass reader see the subtable from its first byte, which
                // is the base for its offsets.
                addressPosition.Seek(-2, SeekOrigin.Current);

                
                switch (format)
                {
                    case 1:
                        instance = FileResolver.Read(addressPosition);
                        break;
                    case 2:
                        instance = DomainDictionary.Read(addressPosition);
                        break;
                    default:
                        break;
                }
            }

            return instance;
        }
    }
}
