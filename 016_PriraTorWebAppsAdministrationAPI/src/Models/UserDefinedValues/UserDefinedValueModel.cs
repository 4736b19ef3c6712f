/*
 * Describes a user-defined value with external and internal keys, a display name, sync and public
 * flags, and a default value. Id is null when unset.
 */
namespace PriraTor.WebApps.Administration.API.Models.UserDefinedValues;

public class UserDefinedValueModel
{
    public Guid? Id { get; set; }
    public string ExternalKey { get; set; }
    public string InternalKey { get; set; }
    public string DisplayName { get; set; }
    public bool SyncValue { get; set; }
    public bool Public { get; set; }

    public string DefaultValue {get;set;}
}
