using PriraTor.WebApps.App.Indexing.API.Models.Processing;

namespace PriraTor.WebApps.App.Indexing.API.Models;

/// <summary>
/// Tells the caller whether a hook finished at once or must wait for a follow-up action.
/// </summary>
public enum HookActionResultType
{
    NoOp,
    WaitForAction
}

public enum HookActionType
{
    PreMerge,
    PostMerge,
    MovePage,
    RotatePage,
    DeletePage,
    SplitPrimary,
    SplitSecondary,
    EditPdf,
    EditPdfSplit
}
