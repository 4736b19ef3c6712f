using PriraTor.WebApps.Administration.Infrastructure.Metadata;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages
{
    public interface IRIAPage : IFieldedPage, IRouteablePage
    {
        public IMetadataSettings MetadataSettings { get; }
    }

    /// <summary>
    /// No string converter here, unlike PermissionLevel, so Newtonsoft writes these as numbers by
    /// default. Keep the member order.
    /// </summary>
    public enum ListDetailThumbnailSize
    {
        None,
        Small,
        Medium,
        Large
    }

    /// <summary>
    /// Names are written to JSON, so renaming a member breaks saved data. None is first, so it is
    /// the default value.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PermissionLevel
    {
        None,
        User,
        Manager,
        Owner,
        // Names the forms page permission providers (022) give the same levels: a denied entry,
        // a view-only entry, and the page's owner.
        Denied = None,
        ReadOnly = User,
        Permission = User,
        Admin = Owner,
        // The initial settings migration's (018) level for the admin users it carries over.
        ReadWrite = User,
        // The names each page type's administration mapping (016) gives the same levels: its
        // viewers, its managers, its owners, and an entry without the grant.
        Read = User,
        View = User,
        VIEWER = User,
        Manage = Manager,
        Edit = Manager,
        DesignManager = Manager,
        Security = Owner,
        Administer = Owner,
        SuperUser = Owner,
        OWNER = Owner,
        Full = Owner,
        NONE = None,
        Unprotected = None,
        RestrictAccess = None,
        // The custom action permissions' (056) denied entry.
        Prohibit = None,
        // The names the web app's page permission providers (089) give the same levels: an entry with the
        // grant, an entry without it, and the page's owner.
        HasAccess = User,
        Allow = User,
        DoesNotHaveAccess = None,
        Deny = None,
        IsOwner = Owner
    }
}
