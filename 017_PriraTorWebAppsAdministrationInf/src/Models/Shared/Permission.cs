/*
 * One permission entry that pairs a type, an agent and a name with an allow flag.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Shared;

public class Permission
{
    public string Type { get; set; }
    public string Agent { get; set; }
    public bool Allow { get; set; }
    public string Name { get; set; }
}
