// Missing from the shipped part: written for the build from its callers. Space around flow content.
namespace Mivoza.Pdf.FlowDocument
{
    public class PdfFlowContentMargins
    {
        /// <summary>
        /// All four sides stay 0 until they are set.
        /// </summary>
        public PdfFlowContentMargins()
        {
        }

        /// <summary>
        /// Chains to the four-side constructor with one value, so new PdfFlowContentMargins(5)
        /// gives Left, Top, Right and Bottom all equal to 5.
        /// </summary>
        public PdfFlowContentMargins(double all)
            : this(all, all, all, all)
        {
        }

        public PdfFlowContentMargins(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// A null source gives all-zero margins instead of throwing. The sides are copied as
        /// doubles, so later edits to either instance leave the other unchanged.
        /// </summary>
        public PdfFlowContentMargins(PdfFlowContentMargins source)
            : this(source?.Left ?? 0, source?.Top ?? 0, source?.Right ?? 0, source?.Bottom ?? 0)
        {
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }
}
