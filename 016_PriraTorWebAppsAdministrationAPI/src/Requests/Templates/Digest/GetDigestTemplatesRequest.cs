/*
 * Parameterless MediatR query answered with the list of digest template models.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.Digest;

public class GetDigestTemplatesRequest : IRequest<List<TemplateModel>>
{
    public GetDigestTemplatesRequest()
    {
    }
}
