/*
 * Abstract base of the authentication profiles in the JSON. The AuthenticationType property picks
 * the concrete class when reading, and serialising a subclass that is not registered fails.
 */
using System;
using System.Text.Json.Serialization;

namespace PriraTor.RestSync.ImportExport.Models;

[JsonPolymorphic(TypeDiscriminatorPropertyName = "AuthenticationType", UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FailSerialization)]
[JsonDerivedType(typeof(NoneAuthenticationProfile), "None")]
[JsonDerivedType(typeof(BasicAuthenticationProfile), "Basic")]
[JsonDerivedType(typeof(OAuthAuthenticationProfile), "OAuth20")]
[JsonDerivedType(typeof(JobPacAuthenticationProfile), "JobPac")]
public abstract class AuthenticationProfile
{
    public Guid Id { get; set; }

    protected AuthenticationProfile() { }
}
