/*
 * Parses a positioning subtable that pairs one set of marks against another: two coverage tables,
 * an array of mark records and a matrix of anchors indexed by second-mark record and mark class.
 * RegisterPage captures the subtable start, reads six header fields and then follows each nonzero
 * offset from that start. The entries of the anchor matrix are followed from the start of their
 * own offset array instead. All reads share isValid by reference, and the stream is left after the
 * last nested read.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
    internal class Emulator : SolutionToken
    {
        protected ushort previousLock;
        private EmulatorStack uriDisposed;
        private EmulatorStack valuesList;
        private ToolboxSet[] queryCache;
        /// <summary>
        /// Holds one row per second-mark record and one column per mark class; entries whose offset
        /// is zero stay null.
        /// </summary>
        private StoreStack[][] categoryCollection;

        public Emulator ()
        {
        }

        internal ushort GenerateActivator {
            get {
                return previousLock;
            }
            set {
                previousLock = (ushort)value;
            }
        }

        internal static Emulator RegisterPage (global::System.IO.Stream captionHandle)
        {
            var position = captionHandle.Position;
            var handle = new Emulator ();
            handle.previousLock = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var ssSelectHandle = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var markBaseLookupToken = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var markClassCount = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var storeDateSerialized = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var markToBasePage = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);

            // A zero offset marks an absent structure and leaves its field null.
            if (ssSelectHandle > 0) {
                var markCoverageOffset = captionHandle.Seek (position + ssSelectHandle, global::System.IO.SeekOrigin.Begin);
                handle.uriDisposed = global::Mivoza.Pdf.NetStandard.EmulatorStack.Read (captionHandle);
            }
            if (markBaseLookupToken > 0) {
                var mark1CoverageOffset = captionHandle.Seek (position + markBaseLookupToken, global::System.IO.SeekOrigin.Begin);
                handle.valuesList = global::Mivoza.Pdf.NetStandard.EmulatorStack.Read (captionHandle);
            }

            if (storeDateSerialized > 0) {
                var mark1ArrayOffset = captionHandle.Seek (position + storeDateSerialized, global::System.IO.SeekOrigin.Begin);
                handle.queryCache = global::Mivoza.Pdf.NetStandard.PluginDictionary.Read (captionHandle);
            }

            if (markToBasePage > 0) {
                var mark2ArrayOffset = captionHandle.Seek (position + markToBasePage, global::System.IO.SeekOrigin.Begin);
                var mark2Count = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
                // Row-major: with 2 records and 4 classes, 8 offsets are read, and record 1, class
                // 2 is at 1*4+2 = 6.
                var mark2Offsets = new global::System.UInt16[mark2Count * markClassCount];
                global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array (captionHandle, mark2Offsets, ref handle.isValid);
                handle.categoryCollection = new StoreStack[mark2Count][];
                for (int i = 0; i < mark2Count; i++) {
                    handle.categoryCollection [i] = new global::Mivoza.Pdf.NetStandard.StoreStack[markClassCount];
                    for (int j = 0; j < markClassCount; j++) {
                        if (mark2Offsets [i * markClassCount + j] != 0) {
                            // Offsets here count from the start of the array, so markToBasePage is
                            // added to the subtable start before each entry.
                            var mark2Offset = captionHandle.Seek (position + markToBasePage + mark2Offsets [i * markClassCount + j], global::System.IO.SeekOrigin.Begin);
                            handle.categoryCollection [i] [j] = global::Mivoza.Pdf.NetStandard.StoreStack.Read (captionHandle);
                        }
                    }
                }
            }

            return handle;
        }

        public virtual string IncreaseLine ()
        {
            return "Mark-to-Mark attachment lookup - format 1";
        }
    }
}
