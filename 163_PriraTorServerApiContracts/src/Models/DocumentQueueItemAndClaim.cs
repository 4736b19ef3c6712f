/*
 * Pairs a queue item with the Guid of a claim on it, sent as claimId.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class DocumentQueueItemAndClaim
{
	[DataMember( Name = "item" )]
	public required DocumentQueueItem Item { get; init; }

	[DataMember( Name = "claimId" )]
	public required Guid ClaimId { get; init; }
}
