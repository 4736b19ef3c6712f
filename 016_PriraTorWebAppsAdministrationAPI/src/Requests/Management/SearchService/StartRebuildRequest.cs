// Written for the build: the search index rebuild that AdministrationGeneralController starts (not shipped).
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.SearchService;

public class StartRebuildRequest : IRequest
{
}
