/*
 * Parameterless MediatR request answered with an AzureStatusModel by its handler.
 */
using PriraTor.WebApps.Administration.API.Models.Dashboard;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Dashboard;

public class GetAzureStorageRequest : IRequest<AzureStatusModel>
{
}
