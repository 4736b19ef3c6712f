using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions
{
    // Built from Models/Pages/CustomActions.cs, whose other classes are an older copy of the custom-action
    // model in Models/Pages/Indexing/CustomActions and stay out of the build.
    public class CustomActionPermissions
    {
        public string ActionPermissionMode { get; set; } = "simple";

        public string ActionAccess { get; set; } = "users";

        public string BulkActionAccess { get; set; } = "administrators";

        public PermissionModel ActionPermissions { get; set; } = new PermissionModel();

        public PermissionModel BulkActionPermissions { get; set; } = new PermissionModel();
    }
}
