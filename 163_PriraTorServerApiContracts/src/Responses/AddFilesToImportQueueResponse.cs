/*
 * Reports files added to the import queue.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using PriraTor.Server.Api.Contracts.Models;

namespace PriraTor.Server.Api.Contracts.Responses;

[DataContract]
public sealed class AddFilesToImportQueueResponse
{
	public AddFilesToImportQueueResponse()
	{
	}

	/// <summary>
	/// SetsRequiredMembers lets callers skip the Files initializer, since this constructor assigns
	/// it.
	/// </summary>
	[SetsRequiredMembers]
	public AddFilesToImportQueueResponse( IEnumerable<FileInfo> files )
	{
		Files = files;
	}

	[DataMember( Name = "files" )]
	public required IEnumerable<FileInfo> Files { get; init; }
}
