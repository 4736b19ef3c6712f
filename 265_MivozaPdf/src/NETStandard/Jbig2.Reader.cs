/*
 * Decodes JBIG2 page data from a PDF stream into bytes, using the JBIG2Globals stream from the
 * decode parameters when one is present. The globals are decoded once in the constructor into a
 * decoder, which ContextAttribute.AllocatePath then receives for every page decode. Each Decode
 * reads the whole input and passes it through ContextAttribute.ExtractProcess and
 * BuilderTree.NavigateWindow. It then takes the image from BuilderTree.SortAspect, inverts its
 * bytes and writes them out.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Represents a JBIG2 decoder.
    /// </summary>
    internal class AspectInvoker
    {
        /// <summary>
        /// Represents internal decoder instance holding the global segments.
        /// </summary>
        private PcitureEditor globalsDecoder;

        /// <summary>
        /// Creates a new instance of the <see cref="AspectInvoker"/> class.
        /// </summary>
        /// <param name="parameters">stream decoding dictionary.</param>
        internal AspectInvoker(PdfCosDictionary parameters)
        {
            globalsDecoder = null;

            // Without parameters or a globals stream, globalsDecoder stays null and each page is
            // decoded on its own.
            if (parameters != null)
            {
                PdfCosStream jbig2GlobalsStream = parameters[PdfNames.JBIG2Globals] as PdfCosStream;
                if (jbig2GlobalsStream != null)
                {
                    byte[] jbig2Globals = (jbig2GlobalsStream.DecodedStream as PdfBlockStream).ToArray();
                    globalsDecoder = ContextAttribute.AllocatePath(ControlTable.addressPosition, null);
                    int result = ContextAttribute.ExtractProcess(globalsDecoder, jbig2Globals);
                }
            }
        }

        /// <summary>
        /// Decodes JBIG2 buffer.
        /// </summary>
        /// <param name="encodedStream">JBIG2 encoded stream.</param>
        /// <returns>decodec stream.</returns>
        internal PdfBlockStream Decode(System.IO.Stream encodedStream)
        {
            PdfBlockStream decodedStream = new PdfBlockStream();

            Decode(encodedStream, decodedStream);

            return decodedStream;
        }

        /// <summary>
        /// Decodes JBIG2 stream.
        /// </summary>
        /// <param name="encodedStream">JBIG2 encoded stream.</param>
        /// <param name="decodedStream">JBIG2 decoded stream.</param>
        internal void Decode(System.IO.Stream encodedStream, PdfStream decodedStream)
        {
            // Sized from Length, so the input stream's length must be available; everything is
            // read in a single call.
            byte[] buffer = new byte[encodedStream.Length];
            int result;

            result = encodedStream.Read(buffer, 0, buffer.Length);

            PcitureEditor decoder = ContextAttribute.AllocatePath(ControlTable.addressPosition, globalsDecoder);

            result = ContextAttribute.ExtractProcess(decoder, buffer);
            // A negative result from either step means failure and raises InvalidDataException.
            if (result < 0)
            {
                throw new InvalidDataException("JBIG2 data could not be decoded.");
            }
            result = BuilderTree.NavigateWindow(decoder);
            if (result < 0)
            {
                throw new InvalidDataException("JBIG2 page could not be completed.");
            }

            ActivatorToken image = BuilderTree.SortAspect(decoder);
            if (image == null || image.previousValues == null)
            {
                throw new InvalidDataException("JBIG2 data contains no page image.");
            }

            // XOR with 0xFF flips every bit, e.g. 0x0F becomes 0xF0, so set and clear pixels swap.
            for (int i = 0; i < image.previousValues.Length; i++)
            {
                image.previousValues[i] = (byte)(image.previousValues[i] ^ 0xFF);
            }

            decodedStream.Write(image.previousValues, 0, image.previousValues.Length);
            // Rewinds so that the caller reads from the first decoded byte.
            decodedStream.Position = 0;
        }
    }
}
