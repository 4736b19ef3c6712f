using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents a launch action.
    /// </summary>
    public class PdfLaunchAction : PdfAction
    {
        /// <summary>
        /// Initializes new instance of PDF launch action.
        /// </summary>
        public PdfLaunchAction()
        {
            // Marks the dictionary as a launch action; the file name and parameters are added only
            // when set.
            this.CosAction[PdfNames.S] = PdfNames.Launch;
        }

        #region internal

        internal PdfLaunchAction(PdfCosDictionary addressPosition) : base(addressPosition)
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets the name of the executable file to be launched.
        /// </summary>
        public string FileName
        {
            get
            {
                // The lookup order is the /Win dictionary first, then a file specification
                // dictionary under /F, then /F as a plain value on the action.
                string fileName = "";
                PdfCosDictionary win = CosAction[PdfNames.Win] as PdfCosDictionary;
                if (win != null)
                {
                    fileName = win.DeployRegistry("/F", "");
                }

                // An empty name from /Win counts as missing, so an empty string never hides the
                // other sources.
                if (fileName == "")
                {
                    PdfCosDictionary f = CosAction[PdfNames.F] as PdfCosDictionary;
                    if (f != null)
                    {
                        fileName = f.DeployRegistry("/F", "");
                    }
                    else
                    {
                        fileName = CosAction.DeployRegistry("/F", "");
                    }
                }

                return fileName;
            }

            set
            {
                // The name is written to both the file specification and /Win, so every lookup
                // path in the getter returns the new value.
                PdfCosDictionary f = CosAction[PdfNames.F] as PdfCosDictionary;
                if (f == null)
                {
                    f = new PdfCosDictionary();
                    f[PdfNames.Type] = PdfNames.Filespec;
                    CosAction[PdfNames.F] = f;
                }

                f[PdfNames.F] = new PdfCosString(value);

                PdfCosDictionary win = CosAction[PdfNames.Win] as PdfCosDictionary;
                if (win == null)
                {
                    win = new PdfCosDictionary();
                    CosAction[PdfNames.Win] = win;
                }

                win[PdfNames.F] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets the parameters to be passed to the launched application.
        /// </summary>
        public string Parameters
        {
            get
            {
                string parameters = "";
                PdfCosDictionary win = CosAction[PdfNames.Win] as PdfCosDictionary;
                if (win != null)
                {
                    // Parameters are read only from /Win; when there is no /Win dictionary the
                    // result is an empty string.
                    parameters = win.DeployRegistry("/P", "");
                }

                return parameters;
            }

            set
            {
                PdfCosDictionary win = CosAction[PdfNames.Win] as PdfCosDictionary;
                if (win == null)
                {
                    win = new PdfCosDictionary();
                    CosAction[PdfNames.Win] = win;
                }

                win[PdfNames.P] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to open the destinationfile in a new window. 
        /// </summary>
        /// <remarks>
        /// This flag is ignored if the destinaion file is not a PDF document.
        /// </remarks>
        public bool NewWindow
        {
            get
            {
                // A missing /NewWindow entry reads as false.
                return CosAction.DisableComponent("/NewWindow", false);
            }

            set
            {
                CosAction[PdfNames.NewWindow] = new PdfCosBoolean(value);
            }
        }
    }
}
