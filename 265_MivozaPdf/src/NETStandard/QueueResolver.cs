/*
 * Reads one pair-adjustment record: an optional leading glyph id, followed by up to two value
 * records, each read only when its value format is nonzero.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class QueueResolver : global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable
    {
        private ushort pathMap;
        private NodeContext rootNode;
        private NodeContext handlerAvailable;

        public QueueResolver ()
        {
        }

        internal static QueueResolver RegisterPage (global::System.IO.Stream captionHandle, bool lastColor, ushort filterSet, ushort userDataCollection)
        {
            var handle = new QueueResolver ();
            // Only the pair-set layout carries the second glyph id; the class-matrix layout passes
            // false.
            if (lastColor) {
                handle.pathMap = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            }
            if (filterSet != 0) {
                handle.rootNode = global::Mivoza.Pdf.NetStandard.NodeContext.RegisterPage (captionHandle);
            }
            if (userDataCollection != 0) {
                handle.handlerAvailable = global::Mivoza.Pdf.NetStandard.NodeContext.RegisterPage (captionHandle);
            }
            return handle;
        }
    }
}
