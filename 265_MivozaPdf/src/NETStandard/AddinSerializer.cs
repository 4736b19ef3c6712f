/*
 * Feeds input through an OptionsDesigner engine that is bound to the output stream. The
 * constructor creates the engine, FindEditor pushes input into it chunk by chunk, and QuoteVector
 * finishes the engine and rewinds the output.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class AddinSerializer
    {
        private System.IO.Stream stream;
        private OptionsDesigner engine;
        /// <summary>
        /// This 16384-byte scratch buffer is reused for every read, so no chunk handed to the
        /// engine is larger than that.
        /// </summary>
        private byte[] buffer = new byte[0x4000];

        internal AddinSerializer(System.IO.Stream stream)
        {
            this.stream = stream;
            engine = new OptionsDesigner(stream, ActionSet.captionHandle, XmlFileEventArgs.childFilter);
        }

        internal void FindEditor(System.IO.Stream input)
        {

            {
                int count = input.Read(buffer, 0, buffer.Length);
                // Read returns 0 only at end of input, which ends the loop; a short read passes
                // just count bytes on.
                while (count > 0)
                {

                    engine.ConnectGroup(buffer, 0, count);
                    count = input.Read(buffer, 0, buffer.Length);
                }
            }
        }

        internal void QuoteVector()
        {
            engine.AttachXmlFile();
            engine.IncreaseControl();
            // Setting Position needs a seekable stream; on a non-seekable one this throws
            // NotSupportedException.
            stream.Position = 0;
        }
    }
}
