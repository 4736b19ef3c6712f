/*
 * Outcome of applying page zone redactions, with separate flags for success and user cancellation
 * and an optional error message.
 */
namespace PriraTor.Kfis.Managers;

public class PageZoneRedactionsResult
{
	public bool Succeeded { get; init; }
	public bool UserCancelled { get; init; }
	public string? ErrorMessage { get; init; }
}
