/*
 * Lists relative file paths to move from route errors back into import.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Requests;

[DataContract]
public sealed class MoveRouteErrorFilesToImportRequest
{
	[DataMember( Name = "relativeFilePaths" )]
	public required IList<string> RelativeFilePaths { get; init; }
}
