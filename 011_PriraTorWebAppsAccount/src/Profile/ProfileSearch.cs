/*
 * Default search filter; Limit starts at 25 when not set, and the other fields start null.
 */
namespace PriraTor.WebApps.Account.Profile;

public class ProfileSearch : IProfileSearch
{
	public int Limit { get; set; } = 25;
	public string? Term { get; set; }
	public string? Id { get; set; }
	public string? Email { get; set; }
	public string? Name { get; set; }
}
