/*
 * Describes a module and its license usage. Description, Id, the names and License can only be set
 * inside this assembly, while any caller can set CreatePageUrl.
 */
namespace PriraTor.WebApps.Administration.API.Models;

public class Module
{
    public string Description { get; internal set; }
    public string Id { get; internal set; }
    public string ShortName { get; internal set; }
    public string FullName { get; internal set; }
    public ModuleLicense License { get; internal set; }

    public string CreatePageUrl {get;set;}
}

public class ModuleLicense
{
    public bool Enabled { get; set; }
    public bool Creatable { get; set; }
    public int Used { get; set; }
    public int Instances { get; set; }
}
