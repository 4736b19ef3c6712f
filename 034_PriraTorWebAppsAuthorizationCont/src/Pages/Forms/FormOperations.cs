namespace PriraTor.WebApps.Authorization.Contracts.Pages.Forms;

/// <summary>
/// The forms page's create operation under the name the web app's clone-form handler (089) uses; the same URI as
/// FormsOperations.Page.Manage. Pair it with FormsResource.ForPage.
/// </summary>
public static class FormOperations
{
    public const string CreateUriString = FormsOperations.Page.Manage;
}
