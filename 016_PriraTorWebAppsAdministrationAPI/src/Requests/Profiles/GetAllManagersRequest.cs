/*
 * A parameterless MediatR query answered with ManagerModel items, each pairing an identity id and
 * a name.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public class GetAllManagersRequest : IRequest<IEnumerable<ManagerModel>>
    {
    }

    public class ManagerModel
    {
        public string IdentityId { get; set; }
        public string Name { get; set; }
    }
}
