/*
 * Describes one entry in a document queue, linked to its queue through queueId and carrying a
 * subject and the files attached to it.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class DocumentQueueItem
{
	[DataMember( Name = "id" )]
	public required Guid Id { get; init; }

	[DataMember( Name = "queueId" )]
	public required Guid QueueId { get; init; }

	[DataMember( Name = "createdTime" )]
	public required DateTimeOffset CreatedTime { get; init; }

	[DataMember( Name = "modifiedTime" )]
	public required DateTimeOffset ModifiedTime { get; init; }

	[DataMember( Name = "subject" )]
	public required string Subject { get; init; }

	[DataMember( Name = "itemCount" )]
	public required int ItemCount { get; init; }

	/// <summary>
	/// A concrete List, so files serialize in list order.
	/// </summary>
	[DataMember( Name = "files" )]
	public required List<DocumentQueueItemFile> Files { get; init; }
}
