/*
 * Describes an installed module; its Id is matched against licensed module names.
 */
namespace PriraTor.WebApps.License;

public class Module : IModule
{
    public string ShortName { get; internal set; }
    public string FullName { get; internal set; }
    public string Description { get; internal set; }
    public string Id { get; internal set; }
}
