/*
 * Error body carrying one message; the only constructor needs the message, so there is no
 * parameterless form.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Responses;

[DataContract]
public sealed class ApiError
{
	[SetsRequiredMembers]
	public ApiError( string message )
	{
		Message = message;
	}

	[DataMember( Name = "message" )]
	public required string Message { get; init; }
}
