/*
 * Body for creating a document queue, carrying only its name.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Requests;

[DataContract]
public sealed class CreateDocumentQueueRequest
{
	[DataMember( Name = "name" )]
	public required string Name { get; init; }
}
