/*
 * A parameterless MediatR request whose handler returns a list of template models.
 */
using PriraTor.WebApps.Administration.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.Intray;

public class GetIntrayTemplatesRequest : IRequest<List<TemplateModel>>
{
    public GetIntrayTemplatesRequest()
    {
    }
}
