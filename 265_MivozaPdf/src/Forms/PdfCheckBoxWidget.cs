using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents a check box field widget.
    /// </summary>
    public partial class PdfCheckBoxWidget : PdfCheckWidget
    {
        /// <summary>
        /// Initializes a new instance of the PdfCheckBoxWidget class.
        /// </summary>
        public PdfCheckBoxWidget()
        {
        }

        /// <summary>
        /// Wraps a widget dictionary read from an existing document.
        /// </summary>
        internal PdfCheckBoxWidget(PdfCosDictionary widgetDictionary)
            : base(widgetDictionary)
        {
        }
    }
}
