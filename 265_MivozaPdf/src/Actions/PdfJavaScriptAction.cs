using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.NETStandard;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents a JavaScript action.
    /// </summary>
    public class PdfJavaScriptAction : PdfAction
    {
        /// <summary>
        /// Initializes new instance of PDF JavaScript action.
        /// </summary>
        public PdfJavaScriptAction()
        {
            // Marks the dictionary as a JavaScript action; the script stream under /JS is created
            // lazily by the Script setter.
            this.CosAction[PdfNames.S] = PdfNames.JavaScript;
        }

        #region internal
        internal PdfJavaScriptAction(PdfCosDictionary addressPosition) : base(addressPosition) {
            // A script stored as a plain string rather than a stream is converted here into a
            // stream, so the Script getter can always read a stream.
            PdfCosStream stream = addressPosition[PdfNames.JS] as PdfCosStream;
            if (stream == null) {
                stream = new PdfCosStream();
                string registry = addressPosition.DeployRegistry("/JS", "");
                if (registry != "") {
                    // The script is stored as UTF-16BE with a leading byte order mark, so "ab"
                    // becomes 6 bytes: 2 for the mark and 2 per character.
                    byte[] bytes = Encoding.BigEndianUnicode.GetBytes("\uFEFF" + registry);
                    // Only payloads over 64 bytes are compressed and tagged FlateDecode; shorter
                    // ones are stored raw, where compressing would save little.
                    if (bytes.Length > 64) {
                        stream.InternalStream = Filter.DisconnectDomain(new MemoryStream(bytes));
                        stream[PdfNames.Filter] = PdfNames.FlateDecode;
                    }
                    else {
                        stream.Stream = bytes;
                    }
                }
                // The string value under /JS is replaced by the stream, so the dictionary changes
                // as soon as the action is loaded.
                addressPosition[PdfNames.JS] = stream;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the actual JavaScript script.
        /// </summary>
        public string Script
        {
            get
            {
                // This expects /JS to hold a stream whose decoded form is a PdfBlockStream; the
                // constructors and the setter keep that true.
                PdfCosStream stream = this.CosAction[PdfNames.JS] as PdfCosStream;
                PdfBlockStream target = stream.DecodedStream as PdfBlockStream;
                byte[] bytes = target.ToArray();
                return BuilderAttribute.DecodeTextString(bytes, 0, bytes.Length);
            }

            set
            {
                if (value == null) {
                    // A null script is stored as an empty script, leaving only the byte order
                    // mark.
                    value = "";
                }

                PdfCosStream stream = (this.CosAction[PdfNames.JS] as PdfCosStream);
                if (stream == null) {
                    stream = new PdfCosStream();
                    this.CosAction[PdfNames.JS] = stream;
                }

                // This uses the same encoding and 64-byte threshold as the loading constructor; a
                // stream that already carries a filter stays compressed so the filter still matches.
                byte[] bytes = Encoding.BigEndianUnicode.GetBytes("\uFEFF" + value);
                if (bytes.Length > 64 || stream[PdfNames.Filter] != null) {
                    stream.InternalStream = Filter.DisconnectDomain(new MemoryStream(bytes));
                    stream[PdfNames.Filter] = PdfNames.FlateDecode;
                }
                else {
                    PdfBlockStream blockStream = new PdfBlockStream();
                    blockStream.Write(bytes, 0, bytes.Length);
                    stream.InternalStream = blockStream;
                }

            }
        }
    }
}
