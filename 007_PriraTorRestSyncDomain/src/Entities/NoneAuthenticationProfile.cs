/*
 * Authentication profile with no settings, tagged None. Project's public constructor creates one
 * of these as every new project's starting profile.
 */
using System;
using PriraTor.RestSync.Domain.Enums;

namespace PriraTor.RestSync.Domain.Entities;

public class NoneAuthenticationProfile : AuthenticationProfile
{
    #pragma warning disable CS8618
    private NoneAuthenticationProfile() { }
    #pragma warning restore CS8618

    public NoneAuthenticationProfile(Guid id, Guid project_id) :
        base(id, project_id)
    {
        AuthenticationType = AuthenticationTypes.None;
    }

    public static NoneAuthenticationProfile CreateNew(Guid project_id)
    {
        return new(Guid.NewGuid(), project_id);
    }

    public override AuthenticationProfile DeepClone()
    {
        // Only the inherited Guids and enum need copying, so MemberwiseClone is enough.
        return (NoneAuthenticationProfile)MemberwiseClone();
    }
}
