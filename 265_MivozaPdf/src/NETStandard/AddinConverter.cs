/*
 * Parses a positioning subtable from a stream into two coverage tables, an array of mark records
 * and a matrix of anchors indexed by base record and mark class. RegisterPage remembers where the
 * subtable starts and reads six header fields in order. It then seeks to each nonzero offset,
 * counted from that start, to read the structure it points to. Every read passes the instance's
 * isValid flag by reference, so all reads share one flag. The stream is left wherever the last
 * nested read stopped, so callers must reposition it before reading anything else.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class AddinConverter : SolutionToken
    {
        protected ushort previousLock;
        private EmulatorStack managerList;
        private EmulatorStack queryLength;
        private ToolboxSet[] dataInitialized;
        /// <summary>
        /// Rows are indexed by base record and columns by mark class; an entry stays null when its
        /// stored offset is zero.
        /// </summary>
        private StoreStack[][] childLock;

        public AddinConverter ()
        {
        }

        /// <summary>
        /// Exposes the first header field that RegisterPage reads.
        /// </summary>
        internal ushort GenerateActivator {
            get {
                return previousLock;
            }
            set {
                previousLock = (ushort)value;
            }
        }

        internal static AddinConverter RegisterPage (global::System.IO.Stream captionHandle)
        {
            // All header offsets are relative to this starting position, so it must be captured
            // before any field is read.
            var position = captionHandle.Position;
            var handle = new AddinConverter ();
            handle.previousLock = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var ssSelectHandle = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var markBaseLookupToken = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var markClassCount = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var storeDateSerialized = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var markToBasePage = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);

            // A zero offset means the structure is absent, and the matching field then stays null.
            if (ssSelectHandle > 0) {
                captionHandle.Seek (position + ssSelectHandle, global::System.IO.SeekOrigin.Begin);
                handle.managerList = global::Mivoza.Pdf.NetStandard.EmulatorStack.Read (captionHandle);
            }
            if (markBaseLookupToken > 0) {
                captionHandle.Seek (position + markBaseLookupToken, global::System.IO.SeekOrigin.Begin);
                handle.queryLength = global::Mivoza.Pdf.NetStandard.EmulatorStack.Read (captionHandle);
            }

            if (storeDateSerialized > 0) {
                var markBasesOffset = captionHandle.Seek (position + storeDateSerialized, global::System.IO.SeekOrigin.Begin);
                handle.dataInitialized = global::Mivoza.Pdf.NetStandard.PluginDictionary.Read (captionHandle);
            }

            if (markToBasePage > 0) {
                var offsetsPosition = global::System.IO.SeekOrigin.Begin;
                var markToBasesOffset = captionHandle.Seek (position + markToBasePage, offsetsPosition);
                var markToBaseTableCount = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
                // The offsets form a row-major matrix: with 3 rows and 2 mark classes, 6 values
                // are read, and the entry for row 1, class 1 sits at 1*2+1 = 3.
                var markToBaseOffsets = new global::System.UInt16[markToBaseTableCount * markClassCount];
                global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array (captionHandle, markToBaseOffsets, ref handle.isValid);
                handle.childLock = new global::Mivoza.Pdf.NetStandard.StoreStack[markToBaseTableCount][];
                for (int i = 0; i < markToBaseTableCount; i++) {
                    handle.childLock [i] = new global::Mivoza.Pdf.NetStandard.StoreStack[markClassCount];
                    for (int j = 0; j < markClassCount; j++) {
                        if (markToBaseOffsets [i * markClassCount + j] != 0) {
                            // Matrix entries count from the start of this offset array (position +
                            // markToBasePage), not from the subtable start.
                            var markToBaseOffset = captionHandle.Seek (position + markToBasePage + markToBaseOffsets [i * markClassCount + j], offsetsPosition);
                            handle.childLock [i] [j] = global::Mivoza.Pdf.NetStandard.StoreStack.Read (captionHandle);
                        }
                    }
                }
            }

            return handle;
        }

        public virtual string IncreaseLine ()
        {
            return "Mark-to-Base attachment lookup - format 1";
        }
    }
}
