/*
 * A keyed string value tied to its definition by DefinedValueId; UserProfileMember exposes it as
 * udv. followed by its Key.
 */
namespace PriraTor.WebApps.Account.UserDefined;

public interface IProfileUserDefinedValue
{
	Guid Id { get; set; }
	Guid DefinedValueId { get; set; }
	string Key { get; set; }
	string Value { get; set; }
}
