using PriraTor.Primitives.Extensions;
using System.Collections.Generic;


namespace PriraTor.AuthorityServer.Settings.Models
{
  /// <summary>
  /// Settings that govern the initialisation and operation of authority's optional ASP.NET Core server of the same name.
  /// </summary>
  public class IdentityManagementSettings : IDeepCloneable<IdentityManagementSettings>
  {
    /// <summary>
    /// Only DefaultUserRoles has a non-empty default; every other field starts as false or null.
    /// </summary>
    public static IdentityManagementSettings Default() => new IdentityManagementSettings();

    /// <summary>
    /// Gets or sets if this authority should enable its Identity Management server, if one is installed.
    /// </summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// Security Token Service, used by the Identity Management server.
    /// </summary>
    public string Authority { get; set; }

    /// <summary>
    /// Client Id, used by the Identity Management server
    /// </summary>
    public string ClientId { get; set; }

    /// <summary>
    /// Client Secret, used by the Identity Management server.
    /// </summary>
    public string ClientSecret { get; set; }

    /// <summary>
    /// List of default user roles to use when adding Users from the Configuration Editor
    /// </summary>
    public List<string> DefaultUserRoles { get; set; } = new List<string>(1) { "Standard" };

    /// <summary>
    /// This clone copies the DefaultUserRoles list, so the clone and the source do not share it, and
    /// adding a role to one does not show in the other.
    /// </summary>
    public IdentityManagementSettings DeepClone()
    {
      var clone = (IdentityManagementSettings)MemberwiseClone();
      clone.DefaultUserRoles = DefaultUserRoles == null ? null : new List<string>(DefaultUserRoles);
      return clone;
    }
  }
}
