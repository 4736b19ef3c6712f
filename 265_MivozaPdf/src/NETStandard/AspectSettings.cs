/*
 * Parses the page content streams reachable from context with a Pciture parser bound to this
 * transform, and keeps every operator given to TransformOperator while letting only form XObject
 * draw operators into the output.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.NetStandard
{
    internal partial class AspectSettings : PdfPageTransform
    {
        /// <summary>
        /// Created once in the constructor and never reset by IncreaseQueue, so operators from
        /// repeated calls build up in the same collection.
        /// </summary>
        PdfContentStreamOperatorCollection collectedOperators;

        internal AspectSettings()
            : base()
        {
            collectedOperators = new PdfContentStreamOperatorCollection();
        }

        internal PdfContentStreamOperatorCollection CollectedOperators
        {
            get { return collectedOperators; }
        }

        internal override void IncreaseQueue()
        {
            // Each call puts a new PdfBlockStream on transformedStreams and starts a new
            // outputOperators list before Setup runs.
            transformedStreams.Push(new PdfBlockStream());
            outputOperators = new List<PdfContentStreamOperator>();
            Setup();
            // A /Contents array or a single /Contents stream is parsed. If /Contents is missing,
            // nothing is collected for the page.
            var contents = (context as PdfContentStreamContainer).ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            var singleStream = (context as PdfContentStreamContainer).ContentStreamContainer[PdfNames.Contents] as PdfCosStream;
            // A single stream is wrapped in a one-element array so that both forms of /Contents go
            // through the same loop.
            if (singleStream != null)
            {
                contents = new PdfCosArray();
                contents.Add(singleStream);
            }
            if (contents != null)
            {
                Pciture parser = new Pciture(this);
                parser.Context = context;
                for (int i = 0; i < contents.Length; i++)
                {
                    // Array entries that are not streams are skipped.
                    var stream = contents[i] as PdfCosStream;
                    if (stream != null)
                        parser.ParseContent(stream.DecodedStream, false, false);
                }
                // Runs once, after every stream of the page has been parsed, not once per stream.
                parser.HandleEndParsing();
            }
            CleanUp();
        }

        protected override void TransformOperator(Graphics.Operators.PdfContentStreamOperator input, List<Graphics.Operators.PdfContentStreamOperator> output)
        {
            // Every operator is recorded, but only form XObject operators are added to output; all
            // others are left out of it.
            collectedOperators.Add(input);
            PdfDisplayFormXObjectOperator xObjectOp = input as PdfDisplayFormXObjectOperator;
            if (xObjectOp != null)
            {
                output.Add(xObjectOp);
            }
        }
    }
}
