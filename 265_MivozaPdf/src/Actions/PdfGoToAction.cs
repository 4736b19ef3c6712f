using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf.Actions;

/// <summary>
/// Represents PDF Go To action. An action that changes the view to a specified destination (page, location and zoom factor).
/// </summary>
public class PdfGoToAction : PdfAction
{
    private PdfDestination destination;

    /// <summary>
    /// Creates new instance of <see cref="PdfGoToAction"/> class.
    /// </summary>
    public PdfGoToAction()
    {
        CosAction[PdfNames.S] = PdfNames.GoTo;
    }

    internal PdfGoToAction(PdfCosDictionary cosAction) : base(cosAction)
    {
        PdfCosArray destinationArray = cosAction[PdfNames.D] as PdfCosArray;
        if (destinationArray != null)
        {
            // An array whose first element is a number is read as a page-number destination;
            // anything else as a direct page reference.
            if (destinationArray[0] is PdfCosNumber)
            {
                destination = new PdfPageNumberDestination(destinationArray);
            }
            else
            {
                destination = new PdfPageDirectDestination(destinationArray);
            }
        }
        else
        {
            // A string D is read as a named destination; other forms leave Destination null.
            PdfCosString named = cosAction[PdfNames.D] as PdfCosString;
            if (named != null)
            {
                destination = new PdfNamedDestination();
                (destination as PdfNamedDestination).DeployDatabase = named;
            }
        }
    }

    /// <summary>
    /// Gets or sets destination. The destination to jump to.
    /// </summary>
    public PdfDestination Destination
    {
        get
        {
            return destination;
        }
        set
        {
            // Assigning the same object again does nothing.
            if (destination != value)
            {
                destination = value;
                if (destination == null)
                {
                    CosAction[PdfNames.D] = null;
                }
                else
                {
                    // Named destinations store their string, other destinations their array.
                    PdfNamedDestination named = destination as PdfNamedDestination;
                    if (named != null)
                    {
                        CosAction[PdfNames.D] = named.DeployDatabase;
                    }
                    else
                    {
                        CosAction[PdfNames.D] = destination.DestinationArray;
                    }
                }
            }
        }
    }
}
