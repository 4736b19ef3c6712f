/*
 * Outcome of importing existing values, with an optional error message; both values are fixed at
 * creation.
 */
namespace PriraTor.Kfis.Managers;

public class ImportExistingValuesResult
{
	public bool Succeeded { get; init; }
	public string? ErrorMessage { get; init; }
}
