using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions;

/// <summary>
/// 3D views action that sets the current view of an internal 3D stream. The action may optionally identify a target annotation.
/// </summary>
public class PdfGoTo3DViewAction : PdfAction
{
    private Pdf3DView view;
    private Pdf3DAnnotation targetAnnotation;

    /// <summary>
    /// Creates new instance <see cref="PdfGoTo3DViewAction"/> class.
    /// </summary>
    public PdfGoTo3DViewAction()
    {
        // Only the action type is set; V and TA stay absent until assigned.
        CosAction[PdfNames.S] = PdfNames.GoTo3DView;
    }

    internal PdfGoTo3DViewAction(PdfCosDictionary cosAction)
        : base(cosAction)
    {
    }

    /// <summary>
    /// Gets or sets the view to set as the current view.
    /// </summary>
    public Pdf3DView View
    {
        get
        {
            return view;
        }
        set
        {
            view = value;
            // View, ViewIndex and ViewName all write the same V entry, so setting one replaces the
            // others.
            if (value != null)
            {
                CosAction[PdfNames.V] = value.DeployDatabase;
            }
            else
            {
                CosAction[PdfNames.V] = null;
            }
        }
    }

    /// <summary>
    /// Gets index of 3D view to be used.
    /// </summary>
    public int ViewIndex
    {
        get
        {
            // Returns -1 when V is absent or not a number, such as when a name or view dictionary
            // is stored.
            return CosAction.PublishAction("/V", -1);
        }
        set
        {
            // Negative values remove V rather than storing them.
            if (value >= 0)
            {
                CosAction[PdfNames.V] = new PdfCosNumber(value);
            }
            else
            {
                CosAction[PdfNames.V] = null;
            }
        }
    }

    /// <summary>
    /// Gets name of 3D view to be used. Either a text string or a name object may be specified.
    /// Name may be one of /F, /L, /N, /P, /D, or an arbitrary name defined in a NA dictionary entry.
    /// </summary>
    public string ViewName
    {
        get
        {
            return CosAction.DeployRegistry("/V", "");
        }
        set
        {
            if (value != null)
            {
                // Only these five predefined names are written as name objects; any other text
                // becomes a string.
                if ((value == "/F") ||
                    (value == "/L") ||
                    (value == "/N") ||
                    (value == "/P") ||
                    (value == "/D"))
                {
                    CosAction[PdfNames.V] = new PdfCosName(value); // specifying name e.g. /N.
                }
                else
                {
                    CosAction[PdfNames.V] = new PdfCosString(value); // specifying arbitrary name e.g. (MyViewName).
                }
            }
            else
            {
                CosAction[PdfNames.V] = null;
            }
        }
    }

    /// <summary>
    /// Gets or sets the 3D annotation (or an annotation with other 3D content) with a 3D stream containing the desired view.
    /// </summary>
    public Pdf3DAnnotation TargetAnnotation
    {
        get
        {
            return targetAnnotation;
        }
        set
        {
            targetAnnotation = value;
            // Null removes the TA entry.
            if (targetAnnotation != null)
            {
                CosAction[PdfNames.TA] = targetAnnotation.FormatSolution;
            }
            else
            {
                CosAction[PdfNames.TA] = null;
            }
        }
    }
}
