/*
 * Reads a mark-to-ligature attachment subtable into coverage tables, a mark array and a
 * three-level grid of anchors. RegisterPage notes the subtable start and reads a format word and
 * five header words. It then follows each non-zero offset from that start; a zero offset leaves
 * its field null. The ligature array comes last: for each ligature the method reads a component
 * count and one anchor offset per component and mark class, and resolves each offset against that
 * ligature's own table.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class TemplateStream : SolutionToken
    {
        /// <summary>
        /// Format word, the first word of the subtable.
        /// </summary>
        protected ushort previousLock;
        private EmulatorStack managerList;
        private EmulatorStack logToken;
        private ToolboxSet[] dataInitialized;
        private StoreStack[][][] lastValues;

        public TemplateStream ()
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

        /// <summary>
        /// Reads in this order: format, mark coverage offset, ligature coverage offset, mark class
        /// count, mark array offset, ligature array offset. The stream is left wherever the last
        /// read stopped.
        /// </summary>
        internal static TemplateStream RegisterPage (global::System.IO.Stream captionHandle)
        {
            var position = captionHandle.Position;
            var handle = new TemplateStream ();
            handle.previousLock = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var ssSelectHandle = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var markBaseLookupToken = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var markClassCount = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var storeDateSerialized = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var markToBasePage = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);

            if (ssSelectHandle > 0) {
                captionHandle.Seek (position + ssSelectHandle, global::System.IO.SeekOrigin.Begin);
                handle.managerList = global::Mivoza.Pdf.NetStandard.EmulatorStack.Read (captionHandle);
            }
            if (markBaseLookupToken > 0) {
                var storeClassCountOffset = captionHandle.Seek (position + markBaseLookupToken, global::System.IO.SeekOrigin.Begin);
                handle.logToken = global::Mivoza.Pdf.NetStandard.EmulatorStack.Read (captionHandle);
            }

            if (storeDateSerialized > 0) {
                var markBasesOffset = captionHandle.Seek (position + storeDateSerialized, global::System.IO.SeekOrigin.Begin);
                handle.dataInitialized = global::Mivoza.Pdf.NetStandard.PluginDictionary.Read (captionHandle);
            }

            if (markToBasePage > 0) {
                var markToLigatureMarksOffset = captionHandle.Seek (position + markToBasePage, global::System.IO.SeekOrigin.Begin);
                var ligatureCount = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);

                // Ligature offsets are relative to the ligature array, so each seek adds
                // markToBasePage to the subtable start.
                var ligatureListOffsets = new global::System.UInt16[ligatureCount];
                global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array (captionHandle, ligatureListOffsets, ref handle.isValid);
                handle.lastValues = new StoreStack[ligatureCount][][];

                for (var i = 0; i < ligatureCount; i++) {
                    var ligatureOffset = captionHandle.Seek (position + markToBasePage + ligatureListOffsets [i], global::System.IO.SeekOrigin.Begin);
                    var counter = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
                    handle.lastValues [i] = new StoreStack[counter][];
                    // Anchor offsets are stored row by row, one row of markClassCount words per
                    // component. Example: with 3 classes, component 1 and class 2 sit at index
                    // 1*3+2 = 5.
                    var componentRecordsOffsets = new ushort[counter * markClassCount];
                    global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array (captionHandle, componentRecordsOffsets, ref handle.isValid);
                    for (var j = 0; j < counter; j++) {
                        handle.lastValues [i] [j] = new global::Mivoza.Pdf.NetStandard.StoreStack[markClassCount];
                        for (var k = 0; k < markClassCount; k++) {
                            // A zero offset means there is no anchor for that component and class,
                            // so the slot stays null.
                            if (componentRecordsOffsets [j * markClassCount + k] != 0) {
                                // The position is subtable start + ligature array offset +
                                // ligature offset + anchor offset.
                                var componentRecordOffset = captionHandle.Seek (position + markToBasePage + ligatureListOffsets [i] + componentRecordsOffsets [j * markClassCount + k], global::System.IO.SeekOrigin.Begin);
                                handle.lastValues [i] [j] [k] = global::Mivoza.Pdf.NetStandard.StoreStack.Read (captionHandle);
                            }
                        }
                    }
                }
            }

            return handle;
        }

        /// <summary>
        /// Returns a fixed description; a subclass can override it.
        /// </summary>
        public virtual string IncreaseLine ()
        {
            return "Mark-to-Ligature attachment lookup - format 1";
        }
    }
}
