using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.Digest;

/// <summary>
/// Deletes the digest template with the given name; answers whether it was deleted.
/// </summary>
public class DeleteDigestTemplateRequest : IRequest<bool>
{
    public DeleteDigestTemplateRequest(string name)
    {
        Name = name;
    }

    public string Name { get; }
}
