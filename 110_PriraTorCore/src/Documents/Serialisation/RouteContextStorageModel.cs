/*
 * Identifies a route by required Uid and Name strings.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class RouteContextStorageModel
{
	public required string Uid{ get; init; }
	public required string Name{ get; init; }
}
