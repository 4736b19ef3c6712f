/*
 * Basic authentication settings (username and password) for a project, tagged Basic by the public
 * constructor.
 */
using System;
using PriraTor.RestSync.Domain.Enums;

namespace PriraTor.RestSync.Domain.Entities;

public class BasicAuthenticationProfile : AuthenticationProfile
{
    #pragma warning disable CS8618
    private BasicAuthenticationProfile() { }
    #pragma warning restore CS8618

    public BasicAuthenticationProfile(Guid id, Guid project_id) :
        base(id, project_id)
    {
        AuthenticationType = AuthenticationTypes.Basic;
    }

    public string Username { get; set; }

    public string Password { get; set; }

    public override AuthenticationProfile DeepClone()
    {
        // A memberwise copy is a full copy here, because every member is a string, Guid or enum.
        return (BasicAuthenticationProfile)MemberwiseClone();
    }
}
