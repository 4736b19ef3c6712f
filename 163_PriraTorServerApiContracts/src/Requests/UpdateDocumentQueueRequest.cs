/*
 * Body for renaming a document queue; the name is its only member.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Requests;

[DataContract]
public sealed class UpdateDocumentQueueRequest
{
	[DataMember( Name = "name" )]
	public required string Name { get; init; }
}
