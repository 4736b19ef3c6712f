/*
 * Parameterless MediatR request whose only reply is a RecyclingConfigModel.
 */
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using MediatR;


namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling;

public class GetRecyclingConfigRequest : IRequest<RecyclingConfigModel>
{
    
}
