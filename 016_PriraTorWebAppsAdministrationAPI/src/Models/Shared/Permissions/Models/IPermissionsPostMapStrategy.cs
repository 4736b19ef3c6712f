/*
 * Contract for a step after mapping that rehydrates permissions. One method handles a page and the
 * other an array of admin permissions.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models
{
    using System.Threading.Tasks;
    using PriraTor.WebApps.Administration.API.Models.Pages;

    public interface IPermissionsPostMapStrategy
    {
        Task RehydratePagePermissions(PageBase page);
        Task RehydrateAdminPermissions(API.Models.Shared.Permissions.Models.Permission[] permissions);
    }
}
