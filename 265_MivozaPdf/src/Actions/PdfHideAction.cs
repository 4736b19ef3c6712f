using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions;

/// <summary>
/// Represents PDF Hide action. A hide action hides or shows a form field.
/// </summary>
public class PdfHideAction : PdfAction
{
    public PdfHideAction()
    {
        CosAction[PdfNames.S] = PdfNames.Hide;
    }

    internal PdfHideAction(PdfCosDictionary cosAction) : base(cosAction)
    {
    }

    /// <summary>
    /// Gets or sets the name of the form field
    /// </summary>
    public string FieldName
    {
        get
        {
            return CosAction.DeployRegistry("/T", "");
        }
        set
        {
            // Writes the field name as a text string.
            CosAction[PdfNames.T] = new PdfCosString(value);
        }
    }

    /// <summary>
    /// Gets or sets whether the hiding action hides or shows the target field
    /// </summary>
    public bool Hide
    {
        get
        {
            // An absent H entry reads as true, meaning hide.
            return CosAction.DisableComponent("/H", true);
        }
        set
        {
            CosAction[PdfNames.H] = new PdfCosBoolean(value);
        }
    }
}
