/*
 * One public user-defined value: its key, configured display name and stored value.
 */
namespace PriraTor.WebApps.Account.API.Models.Account;

public class DefinedValueModel
{
    public string Key { get; set; }
    public string DisplayName { get; set; }
    public string Value { get; set; }
}
