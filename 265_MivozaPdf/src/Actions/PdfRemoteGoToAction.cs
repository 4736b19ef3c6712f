using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents a remote go to action which goes to a specific destination in a new PDF document.
    /// </summary>
    public class PdfRemoteGoToAction : PdfAction
    {
        /// <summary>
        /// Initializes new instance of PDF remote GoTo action.
        /// </summary>
        public PdfRemoteGoToAction()
        {
            this.CosAction[PdfNames.S] = PdfNames.GoToR;
        }

        #region internal

        internal PdfRemoteGoToAction(PdfCosDictionary addressPosition) : base(addressPosition)
        {
            // /D holds either an explicit destination array or a named destination string; exactly
            // one of the two fields gets filled.
            PdfCosArray destination = addressPosition[PdfNames.D] as PdfCosArray;
            if (destination != null)
            {
                this.destination = new PdfPageNumberDestination(destination);
            }
            else
            {
                PdfCosString namedDestinationName = addressPosition[PdfNames.D] as PdfCosString;
                if (namedDestinationName != null)
                {
                    this.namedDestinationName = namedDestinationName.Value;
                }
            }
        }

        /// <summary>
        /// This is filled only when the dictionary is loaded; the Destination setter does not clear
        /// it.
        /// </summary>
        string namedDestinationName; 

        internal string NamedDestination
        {
            get{ return namedDestinationName;}
        }
        #endregion

        PdfPageNumberDestination destination;


        /// <summary>
        /// Gets or sets a destination to be displayed within the destination file.
        /// </summary>
        public PdfPageNumberDestination Destination
        {
            get
            {
                return destination;
            }

            set
            {
                // Assigning the same instance again is skipped, so /D is not rewritten.
                if (destination != value)
                {
                    destination = value;
                    if (destination == null)
                    {
                        // Setting null removes /D from the action.
                        this.CosAction[PdfNames.D] = null;
                    }
                    else
                    {
                        this.CosAction[PdfNames.D] = destination.DestinationArray;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of a file to be opened.
        /// </summary>
        public string FileName
        {
            get
            {
                string fileName = "";
                PdfCosDictionary fileDictionary = CosAction[PdfNames.F] as PdfCosDictionary;
                if (fileDictionary != null)
                {
                    // The Unicode name (/UF) takes priority over /F inside the file specification.
                    fileName = fileDictionary.GetKeyValueAsString(PdfNames.UF, "");
                    if (fileName == "")
                    {
                        fileName = fileDictionary.GetKeyValueAsString(PdfNames.F, "");
                    }
                }
                else
                {
                    // Without a file specification dictionary, the /F string on the action itself is
                    // read, falling back to /UF.
                    fileName = CosAction.GetKeyValueAsString(PdfNames.F, "");
                    if (fileName == "")
                    {
                        fileName = CosAction.GetKeyValueAsString(PdfNames.UF, "");
                    }
                }

                return fileName;
            }

            set
            {
                PdfCosDictionary fileDictionary = CosAction[PdfNames.F] as PdfCosDictionary;
                if (fileDictionary == null)
                {
                    fileDictionary = new PdfCosDictionary();
                    fileDictionary[PdfNames.Type] = PdfNames.Filespec;
                    CosAction[PdfNames.F] = fileDictionary;
                }

                // Both /F and /UF receive the same value, so readers that look at either key
                // agree.
                fileDictionary[PdfNames.F] = new PdfCosString(value);
                fileDictionary[PdfNames.UF] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to open the destinationfile in a new window. 
        /// </summary>
        /// <remarks>
        /// If this flag is false, the viewer application will attempt to replace the current file with the destination file.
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
