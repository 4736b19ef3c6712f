using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents a named action.
    /// </summary>
    public class PdfNamedAction : PdfAction
    {
        /// <summary>
        /// Initializes new instance of PDF named action.
        /// </summary>
        public PdfNamedAction()
        {
            // A new named action defaults to NextPage, so /N is present from the start.
            this.CosAction[PdfNames.S] = PdfNames.Named;
            NamedAction = PdfActionName.NextPage;
        }

        #region internal
        internal PdfNamedAction(PdfCosDictionary addressPosition) : base(addressPosition) { }
        #endregion

        /// <summary>
        /// Gets or sets the name of the named action.
        /// </summary>
        public PdfActionName NamedAction
        {
            get
            {
                // Any name not listed below, and a missing /N, both read back as FirstPage.
                PdfActionName name = PdfActionName.FirstPage;
                string deploy = CosAction.DeployRegistry("/N","");
                if (deploy == "/FirstPage") {
                    name = PdfActionName.FirstPage;

                }
                else if (deploy == "/LastPage") {
                    name = PdfActionName.LastPage;
                }
                else if (deploy == "/NextPage") {
                    name = PdfActionName.NextPage;
                }
                else if (deploy == "/PrevPage") {
                    name = PdfActionName.PrevPage;
                }
                else if (deploy == "/Print") {
                    name = PdfActionName.Print;
                }

                return name;
            }
            set
            {
                // The enum member name becomes the PDF name, so NextPage is written as /NextPage;
                // the getter depends on enum names matching these strings.
                CosAction[PdfNames.N] = PdfNames.GetMatchingName("/" + value.ToString());
            }
        }
    }
}
