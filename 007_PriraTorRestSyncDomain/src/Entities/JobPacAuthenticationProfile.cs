/*
 * JobPac authentication settings for a project: credentials, encryption key, endpoint, app version
 * and code, and environment. The public constructor tags it JobPac.
 */
using System;
using PriraTor.RestSync.Domain.Enums;

namespace PriraTor.RestSync.Domain.Entities;

public class JobPacAuthenticationProfile : AuthenticationProfile
{
    #pragma warning disable CS8618
    private JobPacAuthenticationProfile() { }
    #pragma warning restore CS8618

    public JobPacAuthenticationProfile(Guid id, Guid project_id) :
        base(id, project_id)
    {
        AuthenticationType = AuthenticationTypes.JobPac;
    }

    public string Username { get; set; }

    public string Password { get; set; }

    public string EncryptionKey { get; set; }

    public string EndPoint { get; set; }

    public string AppVersion { get; set; }

    public string AppCode { get; set; }

    public string Environment { get; set; }

    public override AuthenticationProfile DeepClone()
    {
        // Every member is a string, Guid or enum, so a memberwise copy shares nothing that can
        // change.
        return (JobPacAuthenticationProfile)MemberwiseClone();
    }
}
