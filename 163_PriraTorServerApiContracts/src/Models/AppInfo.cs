using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// Describes the application state.
/// </summary>
[DataContract]
public sealed class AppInfo
{
	/// <summary>
	/// Whether anonymous access is allowed at all
	/// </summary>
	[DataMember( Name = "allowAnonymous" )]
	public bool AllowAnonymous => false;

	/// <summary>
	/// Whether the current user is authenticated.
	/// </summary>
	[DataMember( Name = "isAuthenticated" )]
	public required bool IsAuthenticated { get; init; }

	/// <summary>
	/// Known information about the current user
	/// </summary>
	[DataMember( Name = "currentUser" )]
	public required UserInfo CurrentUser { get; init; }

	/// <summary>
	/// Information about the PriraTor server
	/// </summary>
	[DataMember( Name = "serverIdentification" )]
	public required ServerIdentificationDto ServerIdentification { get; init; }
}
