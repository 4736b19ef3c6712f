using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions;

/// <summary>
/// An action to be performed when the link annotation is activated.
/// </summary>
public abstract class PdfAction
{
    private PdfCosDictionary cosAction;
    private PdfActionCollection actions;

    /// <summary>
    /// Derived parameterless constructors rely on this to start from an empty dictionary and then
    /// set the S entry themselves.
    /// </summary>
    protected PdfAction()
        : this(new PdfCosDictionary())
    {
    }

    protected PdfAction(PdfCosDictionary cosAction)
    {
        this.cosAction = cosAction;

        // Next may hold a single action dictionary or an array of them.
        PdfCosArray cosNext = cosAction[PdfNames.Next] as PdfCosArray;
        if (cosNext == null)
        {
            // A single dictionary is wrapped in a one-element array and written back, so Next is
            // always an array once this object exists.
            PdfCosDictionary cosNextDict = cosAction[PdfNames.Next] as PdfCosDictionary;
            if (cosNextDict != null)
            {
                cosNext = new PdfCosArray();
                cosNext.Add(cosNextDict);
                cosAction[PdfNames.Next] = cosNext;
            }
        }

        // With no usable Next entry, Actions stays null.
        if (cosNext != null)
        {
            actions = new PdfActionCollection(cosNext);
        }
    }

    /// <summary>
    /// Gets underlying PDF dictionary containing all data of this PdfAction.
    /// </summary>
    public PdfCosDictionary CosAction
    {
        get
        {
            return cosAction;
        }
    }

    /// <summary>
    /// Gets or sets a sequence of actions to be performed after the action represented by this action dictionary. 
    /// An array of action dictionaries to be performed after this action or one action to be performed after this action.
    /// </summary>
    public PdfActionCollection Actions
    {
        get
        {
            return actions;
        }
        set
        {
            actions = value;
            if (value != null)
            {
                // The collection's own array becomes the Next value, so later changes to the
                // collection also change Next.
                cosAction[PdfNames.Next] = value.SortCommand;
            }
            else
            {
                cosAction[PdfNames.Next] = null;
            }
        }
    }

    /// <summary>
    /// Creates action from specified PDF action dictionary.
    /// </summary>
    /// <param name="cosAction">PDF action dictionary.</param>
    /// <returns>Action.</returns>
    public static PdfAction CreateAction(PdfCosDictionary cosAction)
    {
        PdfAction action = null;
        if (cosAction != null)
        {
            // Dispatch is on the S name with its leading slash; an unknown or missing type returns
            // null, as does a null dictionary.
            string actionType = cosAction.DeployRegistry("/S", "");
            if (actionType == "/GoTo")
            {
                action = new PdfGoToAction(cosAction);
            }
            else if (actionType == "/GoToR")
            {
                action = new PdfRemoteGoToAction(cosAction);
            }
            else if (actionType == "/Launch")
            {
                action = new PdfLaunchAction(cosAction);
            }
            else if (actionType == "/URI")
            {
                action = new PdfUriAction(cosAction);
            }
            else if (actionType == "/JavaScript")
            {
                action = new PdfJavaScriptAction(cosAction);
            }
            else if (actionType == "/SubmitForm")
            {
                action = new PdfSubmitFormAction(cosAction);
            }
            else if (actionType == "/ResetForm")
            {
                action = new PdfResetFormAction(cosAction);
            }
            else if (actionType == "/Hide")
            {
                action = new PdfHideAction(cosAction);
            }
            else if (actionType == "/Named")
            {
                action = new PdfNamedAction(cosAction);
            }
            else if (actionType == "/GoTo3DView")
            {
                action = new PdfGoTo3DViewAction(cosAction);
            }
        }

        return action;
    }
}
