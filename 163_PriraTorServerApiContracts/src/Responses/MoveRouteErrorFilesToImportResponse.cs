/*
 * Record holding the files for a move of route error files into import.
 */
using System.Runtime.Serialization;

using PriraTor.Server.Api.Contracts.Models;

namespace PriraTor.Server.Api.Contracts.Responses;

[DataContract]
public sealed record MoveRouteErrorFilesToImportResponse
{
	[DataMember( Name = "files" )]
	public required IList<FileInfo> Files { get; init; }
}
