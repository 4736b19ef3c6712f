/*
 * Reads single-adjustment subtables, which attach positioning value records to covered glyphs.
 * PluginStack.RegisterPage peeks at the format, steps back and dispatches to one of two readers.
 * TemplateType handles one record shared by all covered glyphs, and LineFactory handles one record
 * per covered glyph. Any other format yields null. Both readers take the value records inline
 * right after the header and only then seek to the coverage, so the reading order follows the
 * stream layout. NodeContext reads one value record as a fixed run of fields.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class PluginStack : SolutionToken
    {
        protected ushort previousLock;
        /// <summary>
        /// Holds the value-format field read from the header.
        /// </summary>
        protected ushort userDataDisposed;
        protected EmulatorStack managerCollection;

        public PluginStack ()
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

        internal static PluginStack RegisterPage (global::System.IO.Stream captionHandle)
        {
            var position = captionHandle.Position;
            // Stays null when the format read fails or the format is neither 1 nor 2.
            PluginStack Updates = null;
            bool validPos = true;
            var format = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref validPos);
            if (validPos) {
                // Rewinds over the format field so that the chosen reader sees the subtable from
                // its first field.
                var jumpBackPos = captionHandle.Seek (-2, global::System.IO.SeekOrigin.Current);
                switch (format) {
                case 1:
                    Updates = global::Mivoza.Pdf.NetStandard.TemplateType.EnableBookmark (captionHandle);
                    break;
                case 2:
                    Updates = global::Mivoza.Pdf.NetStandard.LineFactory.UpdateMemory (captionHandle);
                    break;
                }
            }
            return Updates;
        }
    }

    internal class TemplateType : PluginStack
    {
        private NodeContext colorHeader;

        internal TemplateType ()
        {
        }

        internal static TemplateType EnableBookmark (global::System.IO.Stream captionHandle)
        {
            var position = captionHandle.Position;
            var handle = new TemplateType ();
            handle.previousLock = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var clipList = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            handle.userDataDisposed = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            // The single value record follows the header directly, so it must be read before
            // seeking away to the coverage.
            handle.colorHeader = global::Mivoza.Pdf.NetStandard.NodeContext.RegisterPage (captionHandle);

            if (clipList > 0) {
                var coverageOffset = captionHandle.Seek (position + clipList, global::System.IO.SeekOrigin.Begin);
                handle.managerCollection = global::Mivoza.Pdf.NetStandard.EmulatorStack.Read (captionHandle);
            }

            return handle;
        }

        public virtual string IncreaseLine ()
        {
            return "Single adjustment lookup - format 1";
        }
    }

    internal class LineFactory : PluginStack
    {
        /// <summary>
        /// Holds one value record per entry, read back to back; the position in this array matches
        /// the coverage index.
        /// </summary>
        private NodeContext[] windowMap;

        internal LineFactory ()
        {
        }

        internal static LineFactory UpdateMemory (global::System.IO.Stream captionHandle)
        {
            var position = captionHandle.Position;
            var handle = new LineFactory ();
            handle.previousLock = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var clipList = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            handle.userDataDisposed = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            // valueCount records are read one after another; zero gives an empty array and no
            // reads.
            var valueCount = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            handle.windowMap = new global::Mivoza.Pdf.NetStandard.NodeContext[valueCount];
            for (int i = 0; i < valueCount; i++) {
                handle.windowMap [i] = global::Mivoza.Pdf.NetStandard.NodeContext.RegisterPage (captionHandle);
            }

            // Coverage is read last, so afterwards the stream sits at the end of the coverage
            // table, not after the value records.
            if (clipList > 0) {
                captionHandle.Seek (position + clipList, global::System.IO.SeekOrigin.Begin);
                handle.managerCollection = global::Mivoza.Pdf.NetStandard.EmulatorStack.Read (captionHandle);
            }

            return handle;
        }

        public virtual string IncreaseLine ()
        {
            return "Single adjustment lookup - format 2";
        }
    }

    internal class NodeContext : global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable
    {
        private short @lock;
        private short logLength;
        private short namesCollection;
        private short userDataLength;

        public NodeContext ()
        {
        }

        /// <summary>
        /// Always reads the same eight fields, whatever value format the header declares, so every
        /// record advances the stream by the same amount.
        /// </summary>
        internal static NodeContext RegisterPage (global::System.IO.Stream captionHandle)
        {
            var handle = new NodeContext ();
            // The first four fields are read as signed values and kept.
            handle.@lock = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.DetachStore (captionHandle, ref handle.isValid);
            handle.logLength = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.DetachStore (captionHandle, ref handle.isValid);
            handle.namesCollection = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.DetachStore (captionHandle, ref handle.isValid);
            handle.userDataLength = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.DetachStore (captionHandle, ref handle.isValid);
            global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var countGlyph = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var deviceListsOffset = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);

            var deviceTablesCount = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);

            return handle;
        }
    }
}
