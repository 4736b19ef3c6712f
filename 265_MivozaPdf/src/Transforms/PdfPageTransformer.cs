// Missing from the shipped part: written for the build from its callers. Runs a page transform over a
// page's content: the content streams are parsed into operators, each operator goes through the
// transform, and what the transform hands on replaces the parsed streams.
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Transforms
{
    public partial class PdfPageTransformer
    {
        private readonly PdfPage page;

        public PdfPageTransformer(PdfPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// Applies the transform to the page content. Streams that page graphics are still writing to
        /// (their AddPlugin flag set) are left as they are; the others are parsed as one sequence and
        /// replaced by a single Flate-compressed stream at the place of the first.
        /// </summary>
        public void ApplyTransform(PdfPageTransform transform)
        {
            var contents = page.ContentStreamContainer[PdfNames.Contents];
            var contentArray = contents as PdfCosArray;
            if (contentArray == null)
            {
                var single = contents as PdfCosStream;
                if (single == null)
                    return;
                contentArray = new PdfCosArray();
                contentArray.Add(single);
                page.ContentStreamContainer[PdfNames.Contents] = contentArray;
            }

            var merged = new PdfBlockStream();
            var parsed = new List<PdfCosStream>();
            int firstIndex = -1;
            for (int i = 0; i < contentArray.Length; i++)
            {
                var stream = contentArray[i] as PdfCosStream;
                if (stream == null || stream.AddPlugin)
                    continue;
                if (firstIndex == -1)
                    firstIndex = i;
                stream.DecodedStream.WriteTo(merged);
                // Streams are joined with a space, as one content sequence.
                merged.WriteByte(32);
                parsed.Add(stream);
            }
            if (parsed.Count == 0)
                return;

            transform.context = page;
            transform.outputOperators = new List<PdfContentStreamOperator>();
            merged.Position = 0;
            var parser = new Pciture(transform);
            parser.Context = page;
            parser.ParseContent(merged, true, true);

            var output = new PdfBlockStream();
            foreach (var op in transform.outputOperators)
            {
                op.Write(output);
                output.WriteByte(10);
            }
            output.Position = 0;

            var replacement = new PdfCosStream();
            replacement[PdfNames.Filter] = PdfNames.FlateDecode;
            replacement.InternalStream = Filter.DisconnectDomain(output);

            foreach (var stream in parsed)
                contentArray.Remove(stream);
            contentArray.Insert(firstIndex, replacement);

            transform.EndTransform();
        }
    }
}
