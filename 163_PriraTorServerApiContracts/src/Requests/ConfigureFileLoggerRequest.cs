/*
 * Asks the server to switch its file logger on or off and to set the minimum level it logs.
 */
using System.Runtime.Serialization;

using PriraTor.Server.Api.Contracts.Models;

namespace PriraTor.Server.Api.Contracts.Requests;

[DataContract]
public sealed class ConfigureFileLoggerRequest
{
	[DataMember( Name = "enabled" )]
	public required bool Enabled { get; init; }

	[DataMember( Name = "minimumLevel" )]
	public required LogLevel MinimumLevel { get; init; }
}
