/*
 * Wraps a sequence under one value member; RouteListResponse fixes T to Route.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Responses;

[DataContract]
public class ApiCollectionResponse<T>
{
	public ApiCollectionResponse()
	{
	}

	[SetsRequiredMembers]
	public ApiCollectionResponse( IEnumerable<T> value )
	{
		Value = value;
	}

	/// <summary>
	/// EmitDefaultValue keeps value in the output even when it is null.
	/// </summary>
	[DataMember( Name = "value", EmitDefaultValue = true )]
	public required IEnumerable<T> Value { get; init; }
}
