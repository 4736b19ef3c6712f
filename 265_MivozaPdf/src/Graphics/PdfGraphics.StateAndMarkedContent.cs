// Missing from the shipped part: written for the build from its callers.
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.DigitalSignatures.Asn1;
using Mivoza.Pdf.FlowDocument;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.PdfFunctions;
using Mivoza.Pdf.Portfolios;
using Mivoza.Pdf.Spatial;
using Mivoza.Pdf.Standards;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.Graphics
{
    public partial class PdfGraphics
    {
        /// <summary>
        /// A separate object from the state field that the drawing methods update; ResetStates
        /// never touches it.
        /// </summary>
        private PdfGraphicsState drawingState = new PdfGraphicsState();
        /// <summary>The state the drawing operators are written against.</summary>
        internal PdfGraphicsState DrawingState => drawingState;
        /// <summary>Opens a marked-content sequence with the tag and, when given, its property list.</summary>
        public void BeginMarkedContent(string tag, PdfCosDictionary properties)
        {
            // The tag may be given with or without its slash: "Span" and "/Span" both write /Span.
            if (!tag.StartsWith("/")) tag = "/" + tag;
            // Writes straight into SortGroup's stream and creates one if it is missing, as the
            // Output property does.
            Stream output = SortGroup.InternalStream ?? (SortGroup.InternalStream = new PdfBlockStream());
            if (properties == null)
            {
                BookmarkHelper.WriteText(output, tag + " BMC\n");
            }
            else
            {
                BookmarkHelper.WriteText(output, tag + " ");
                // The property list is written through its own PDF 1.7 write context over a memory
                // stream. The flush makes sure every byte reaches ms before its bytes are copied
                // inline between the tag and BDC.
                MemoryStream ms = new MemoryStream();
                PdfWriteContext ctx = new PdfWriteContext(PdfVersion.V1R7, ms, null, false);
                properties.DetachPlugin(ctx, 0);
                ctx.OutputStream.Flush();
                byte[] b = ms.ToArray();
                output.Write(b, 0, b.Length);
                BookmarkHelper.WriteText(output, " BDC\n");
            }
            // Counts the open sequence so that EndMarkedContent and CompressAndClose write a
            // matching EMC.
            MarkedContentOpened();
        }
    }

    /// <summary>Resets the drawing state of a PdfGraphics (used when page content is cleared).</summary>
    internal sealed class GraphicsStateReset
    {
        /// <summary>
        /// Lets code outside PdfGraphics call ResetStates. Clear starts from a fresh state and Push
        /// continues with the given one. Both drop the saved states and the open marked-content
        /// count, and neither writes any operator.
        /// </summary>
        private readonly PdfGraphics graphics;
        internal GraphicsStateReset(PdfGraphics graphics) { this.graphics = graphics; }
        internal void Clear() => graphics.ResetStates();
        internal void Push(PdfGraphicsState state) => graphics.ResetStates(state);
    }
}
