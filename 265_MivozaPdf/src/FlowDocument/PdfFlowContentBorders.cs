// Missing from the shipped part: written for the build from its callers. The pens of the four
// sides of a table cell; a side without a pen uses the table's border unless told not to.
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowContentBorders
    {
        public PdfFlowContentBorders()
        {
        }

        public PdfFlowContentBorders(PdfPen all)
        {
            Left = Top = Right = Bottom = all;
        }

        public PdfFlowContentBorders(PdfFlowContentBorders source)
        {
            if (source == null)
                return;
            Left = source.Left;
            Top = source.Top;
            Right = source.Right;
            Bottom = source.Bottom;
            UseTableLeft = source.UseTableLeft;
            UseTableTop = source.UseTableTop;
            UseTableRight = source.UseTableRight;
            UseTableBottom = source.UseTableBottom;
        }

        public PdfPen Left { get; set; }
        public PdfPen Top { get; set; }
        public PdfPen Right { get; set; }
        public PdfPen Bottom { get; set; }

        public bool UseTableLeft { get; set; } = true;
        public bool UseTableTop { get; set; } = true;
        public bool UseTableRight { get; set; } = true;
        public bool UseTableBottom { get; set; } = true;

        internal bool EnableBookmark { get => UseTableTop; set => UseTableTop = value; }
        internal bool OpenMemory { get => UseTableBottom; set => UseTableBottom = value; }
        internal bool RemovePlugin { get => UseTableLeft; set => UseTableLeft = value; }
        internal bool DisconnectDomain { get => UseTableRight; set => UseTableRight = value; }
    }
}
