/*
 * Carries optional search filters and a result limit for profile queries.
 */
namespace PriraTor.WebApps.Account.Profile;

public interface IProfileSearch
{
	string? Term { get; set; }
	string? Id { get; set; }
	string? Email { get; set; }
	string? Name { get; set; }
	int Limit { get; set; }
}
