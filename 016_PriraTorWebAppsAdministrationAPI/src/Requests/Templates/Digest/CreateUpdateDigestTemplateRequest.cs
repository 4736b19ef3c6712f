/*
 * Carries a template model through MediatR for a digest template to be written; the handler
 * answers with a bool.
 */
using PriraTor.WebApps.Administration.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.Digest;

public class CreateUpdateDigestTemplateRequest : IRequest<bool>
{
    public TemplateModel Model { get; set; }
    
    public CreateUpdateDigestTemplateRequest(TemplateModel model)
    {
        Model = model;
    }
}
