/*
 * Holds URI strings naming administration resources and the page-edit operation. It also builds a
 * per-page owner resource URI by appending the page id after the hash.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Administration;

public struct AdministrationResources
{
    public static string Users = "http://webapps.prirator.com/resource/administration/users";
    public static string Global = "http://webapps.prirator.com/resource/administration";
}

public class AppPageOwnerOperations
{
    public const string Edit = "http://webapps.prirator.com/authorization/operations/page#edit";
}

public class AppPageOwnerResource
{
    public static string ForPage(string pageId) =>
        "http://webapps.prirator.com/resource/admin/edit/page#" + pageId;
};
