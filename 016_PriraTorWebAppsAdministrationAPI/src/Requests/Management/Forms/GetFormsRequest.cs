using PriraTor.WebApps.Administration.API.Models.Management.Forms;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Forms;

/// <summary>
/// Asks for the forms that match the filter, for form management.
/// </summary>
public class GetFormsRequest : IRequest<GetFormManagementResponse>
{
    public GetFormsRequest(GetFormFilter filter)
    {
        Filter = filter;
    }

    public GetFormFilter Filter { get; }
}
