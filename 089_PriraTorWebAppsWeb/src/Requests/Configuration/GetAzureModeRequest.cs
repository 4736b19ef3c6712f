namespace PriraTor.WebApps.Web.Requests.Configuration;

using MediatR;

/// <summary>
/// Returns boolean value for any checks of the "Azure Mode"
/// </summary>
public class GetAzureModeRequest : IRequest<bool>
{

}
