/*
 * Parameterless MediatR query whose handler answers with every global placeholder as an array of
 * GlobalPlaceholderModel.
 */
using PriraTor.WebApps.Administration.API.Models.GlobalPlaceholders;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.GlobalPlaceholders;

public class GetGlobalPlaceholdersRequest : IRequest<GlobalPlaceholderModel[]>
{
    public GetGlobalPlaceholdersRequest()
    {
    }
}
