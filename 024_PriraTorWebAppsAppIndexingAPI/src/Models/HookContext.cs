using PriraTor.WebApps.App.Indexing.API.Models.Processing;

namespace PriraTor.WebApps.App.Indexing.API.Models;

/// <summary>
/// Tells the caller whether a hook finished at once or must wait for a follow-up action.
/// </summary>
public enum HookActionResultType
{
    NoOp,
    WaitForAction,
    // The web app's (089) name: a post-action hook is still running.
    PendingForPostAction = WaitForAction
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
    EditPdfSplit,
    // The web app's (089) names for the hooks run after its split, page rotate and page delete.
    PostSplit = SplitPrimary,
    PostPageRotate = RotatePage,
    PostPageDelete = DeletePage
}
