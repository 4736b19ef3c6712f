/*
 * Permission tree node with a name, an optional full permission name, display data, an order value
 * and child nodes. Clone rebuilds the node and recurses through its children, so the whole subtree
 * is copied rather than shared.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

public class PermissionNode(
    string name,
    string permissionFullName = null
) : ICloneable
{
    public List<PermissionNode> Children { get; set; } = new();

    public string Name { get; set; } = name;

    public string PermissionFullName { get; set; } = permissionFullName;

    public string Description { get; set; }
    public string Icon { get; set; }

    public int Order { get; set; }

    /// <summary>
    /// Cast&lt;PermissionNode&gt; succeeds because every child's Clone is this method, which builds
    /// a PermissionNode.
    /// </summary>
    public object Clone() => new PermissionNode(Name, PermissionFullName)
                             {
                                 Description = Description,
                                 Icon = Icon,
                                 Children = Children.Select(y => y.Clone()).Cast<PermissionNode>().ToList()
                             };
}
