/*
 * Top-level feature entry in a permission tree that holds display data and child permission nodes,
 * which Clone copies deeply.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

public class AccessibleFeatureOption : ICloneable
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }

    public string Icon { get; set; }

    public List<PermissionNode> Children { get; set; } = new();

    public object Clone()
    {
        // Each child is cloned recursively, so changing the copy's tree leaves the source's nodes
        // untouched; a null Children list would make Select throw.
        return new AccessibleFeatureOption
        {
            Id = Id,
            Name = Name,
            Description = Description,
            Icon = Icon,
            Children = Children.Select(y => y.Clone()).Cast<PermissionNode>().ToList()
        };
    }
}
