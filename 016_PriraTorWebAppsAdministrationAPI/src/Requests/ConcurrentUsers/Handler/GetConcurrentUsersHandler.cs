/*
 * Reports concurrent usage for one module by combining the concurrent user service's active
 * sessions with the licence's seat limit. The returned model holds the active users, their count,
 * the limit and the module name.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.ConcurrentUsers;
using PriraTor.WebApps.License;
using PriraTor.WebApps.License.ConcurrentUsers;
using PriraTor.WebApps.Licensing;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.ConcurrentUsers.Handler
{
    public class GetConcurrentUsersHandler  : IRequestHandler<GetConcurrentUsersRequest, GetConcurrentUsersModel>
    {
        private IConcurrentUserService _concurrentUserService;
        private readonly ILicenseManager _licenseManager;

        public GetConcurrentUsersHandler(IConcurrentUserService concurrentUserService, ILicenseManager licenseManager)
        {
            _concurrentUserService = concurrentUserService;
            _licenseManager = licenseManager;
        }

        public async Task<GetConcurrentUsersModel> Handle(GetConcurrentUsersRequest request, CancellationToken cancellationToken)
        {
            // Only sessions that are active and whose module equals the request's module exactly,
            // with case counted, are listed and counted.
            var users = _concurrentUserService.ConcurrentUsers.Where(y => y.IsActive && y.Module == request.Module).ToList();

            int maximumUsers = 0;
            // Takes the first enabled licensed module with the request's name, then the value of
            // its "ConcurrentUsers" option. The null-conditional chain gives null if the module or
            // the option is missing.
            var options = _licenseManager.License.LicensedModules.Where(y => y.Enabled && y.Name == request.Module ).
                FirstOrDefault()?.Options?.Where(y => y.Name == "ConcurrentUsers")?.FirstOrDefault()?.Value;

            // TryParse leaves maximumUsers at 0 when the value is null or not an integer. For
            // example, "25" gives 25, while a missing option or "unlimited" gives 0.
            int.TryParse(options, out maximumUsers);

            return new GetConcurrentUsersModel()
            {
                CurrentUsers = users,
                MaximumUsers = maximumUsers,
                CurrentUserCount = users.Count(),
                Module = request.Module
            };
        }
    }
}
