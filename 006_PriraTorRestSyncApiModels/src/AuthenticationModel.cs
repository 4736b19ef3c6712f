/*
 * Base type for authentication settings. System.Text.Json picks the concrete subclass from the
 * numeric "authenticationType" discriminator; for example, a payload with 2 reads as
 * OAuthAuthenticationModel.
 */
using System.Text.Json.Serialization;

namespace PriraTor.RestSync.Api.Models;

[JsonPolymorphic(TypeDiscriminatorPropertyName = "authenticationType")]
[JsonDerivedType(typeof(NoneAuthenticationModel), (int)AuthenticationTypes.None)]
[JsonDerivedType(typeof(BasicAuthenticationModel), (int)AuthenticationTypes.Basic)]
[JsonDerivedType(typeof(OAuthAuthenticationModel), (int)AuthenticationTypes.OAuth20)]
[JsonDerivedType(typeof(JobPacAuthenticationModel), (int)AuthenticationTypes.JobPac)]
public abstract class AuthenticationModel : ModelBase
{
    /// <summary>
    /// Left out of JSON, so the discriminator alone carries the kind. Each subclass constructor
    /// sets this value.
    /// </summary>
    [JsonIgnore]
    public AuthenticationTypes AuthenticationType { get; protected init; }
}
