/*
 * Splits a PFB stream into its three segments, in the order text, binary, text. It copies their
 * payloads, without the segment headers, into one PdfBlockStream and returns each segment's stated
 * length through segmentSize. Any marker, type or length that does not fit throws an exception.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{

    /// <summary>Reads Pfb stream.</summary>
    internal class ToolboxCollection
    {
        #region Public Methods

        /// <summary>
        /// Parses PFB stream and returns its segment data without the PFB headers.
        /// </summary>
        /// <param name="stream">Input stream to parse.</param>
        /// <param name="segmentSize">Segment sizes not to count Pfb headers.</param>
        /// <returns>Stream which contains the segment data.</returns>
        internal static Mivoza.Pdf.Core.PdfBlockStream ReadPfbSegments(Stream stream, out int[] segmentSize)
        {
            int size = (int)stream.Length;
            int segmentLength = 0;

            Mivoza.Pdf.Core.PdfBlockStream layer = new Mivoza.Pdf.Core.PdfBlockStream();

            segmentSize = new int[3];
            byte[] expectedSegmentType = new byte[] { 1, 2, 1 };
            for (int i = 0; i < 3; i++)
            {
                int segmentHeader = stream.ReadByte();
                if (segmentHeader != 0x80)
                {
                    throw new Exception("Section " + i.ToString() + " identifier is invalid in PDF stream");
                }

                int segmentType = stream.ReadByte();
                if (segmentType != expectedSegmentType[i])
                {
                    throw new Exception("Section " + i.ToString() + " type is invalid in PFB stream");
                }

                {
                    // The length is four bytes, least significant first: 0x10 0x27 0x00 0x00 gives
                    // 0x2710, which is 10000.
                    int b = stream.ReadByte();
                    segmentLength = b;
                    b = stream.ReadByte();
                    segmentLength += (b << 8);
                    b = stream.ReadByte();
                    segmentLength += (b << 16);
                    b = stream.ReadByte();
                    segmentLength += (b << 24);
                }

                segmentSize[i] = segmentLength;
                int writeSize = segmentLength;

                // The third payload size comes from the total stream length minus three 6-byte
                // headers (18 bytes) and the first two payloads, not from the third segment's own
                // header; segmentSize[2] still keeps the stated length.
                if (i == 2)
                {
                    writeSize = size - 18 - segmentSize[0] - segmentSize[1];
                }

                // A negative size, or one larger than the bytes left in the stream, is rejected
                // before the buffer is allocated.
                if (writeSize < 0 || writeSize > size - stream.Position)
                {
                    throw new Exception("Section " + i.ToString() + " length is invalid in PFB stream");
                }

                byte[] segmentBuffer = new byte[writeSize];

                int read = stream.Read(segmentBuffer, 0, segmentBuffer.Length);

                layer.Write(segmentBuffer, 0, writeSize);
            }

            return layer;
        }
        #endregion
    }
}
