/*
 * Defines view, manage and overview operation URIs for the forms page. They are grouped under a
 * nested Page type, so callers write FormsOperations.Page.View.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.Forms;

public struct FormsOperations
{
    public struct Page
    {
        public const string View = "http://webapps.prirator.com/authorization/operations/forms/page#view";
        public const string Manage = "http://webapps.prirator.com/authorization/operations/forms/page#create";
        public const string Overview = "http://webapps.prirator.com/authorization/operations/forms/page#overview";
    }
};
