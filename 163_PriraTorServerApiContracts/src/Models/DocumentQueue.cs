/*
 * Describes one document queue for clients, giving its identity and timestamps with an item count
 * rather than the items themselves.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class DocumentQueue
{
	[DataMember( Name = "id" )]
	public required Guid Id { get; init; }

	[DataMember( Name = "name" )]
	public required string Name { get; init; }

	[DataMember( Name = "createdTime" )]
	public required DateTimeOffset CreatedTime { get; init; }

	[DataMember( Name = "modifiedTime" )]
	public required DateTimeOffset ModifiedTime { get; init; }

	/// <summary>
	/// Only a count; items are separate DocumentQueueItem objects that point back through queueId.
	/// </summary>
	[DataMember( Name = "itemCount" )]
	public required int ItemCount { get; init; }
}
