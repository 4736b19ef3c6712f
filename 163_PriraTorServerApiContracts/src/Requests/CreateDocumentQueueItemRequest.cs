/*
 * Body for creating a queue item; only its subject is supplied.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Requests;

[DataContract]
public sealed class CreateDocumentQueueItemRequest
{
	[DataMember( Name = "subject" )]
	public required string Subject { get; init; }
}
