/*
 * Base type for connection profiles. It has no JsonPolymorphic attribute, so an SFTP profile
 * serialized as this base type gets the default "$type" discriminator "Sftp".
 */
using System.Text.Json.Serialization;

namespace PriraTor.RestSync.Api.Models;

[JsonDerivedType(typeof(SftpConnectionProfileModel), "Sftp")]
public abstract class ConnectionProfileModel
{
    public Guid Id { get; set; }

    public string? Name { get; set; }
}
