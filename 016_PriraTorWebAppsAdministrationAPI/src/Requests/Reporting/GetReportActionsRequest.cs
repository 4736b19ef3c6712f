/*
 * Parameterless MediatR query answered with an array of action models.
 */
using PriraTor.WebApps.Administration.API.Models.Indexing;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class GetReportActionsRequest : IRequest<ActionModel[]>
{
    public GetReportActionsRequest()
    {
    }
}
