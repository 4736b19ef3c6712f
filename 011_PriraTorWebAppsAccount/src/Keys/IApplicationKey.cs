/*
 * Describes an application key record with read-only fields; the owner is held as a plain string.
 */
namespace PriraTor.WebApps.Account.Keys;

public interface IApplicationKey
{
	Guid Id { get; }
	string Key { get; }
	string User { get; }
	string Name { get; }
	bool Enabled { get; }
	DateTimeOffset Created { get; }
}
