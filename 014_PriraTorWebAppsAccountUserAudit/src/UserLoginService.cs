/*
 * Writes login and logout audit entries as UserLoginLog rows through the injected StorageContext
 * and saves each one immediately. Successful logins and logouts look up the user's profile summary
 * by user id so the row can carry a profile id. Failed logins store only the username the caller
 * supplied.
 */
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Audit;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Util;
using System.Security.Principal;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Account.UserAudit
{
    public class UserLoginService : IUserLoginService
    {
        private readonly StorageContext _storageContext;
        private readonly IProfileService _profileService;

        public UserLoginService(StorageContext storageContext, IProfileService profileService)
        {
            _storageContext = storageContext;
            _profileService = profileService;
        }

        public async Task AddLoginRecord(IPrincipal user, string ipAddress, string userAgent)
        {
            // If GetSummary returns null, the null-conditional leaves ProfileId null and the row
            // is still written.
            var profile = await _profileService.GetSummary(user.GetUserId());
            await _storageContext.UserLoginLogs.AddAsync(new UserLoginLog()
            {
                Action = "Login",
                IpAddress = ipAddress,
                ProfileId = profile?.Id,
                Status = "Success",
                UserAgent = userAgent,
                Username = user.GetUserId(),
            });
            // Each call saves its own row, so the entry is stored before the returned task
            // completes.
            await _storageContext.SaveChangesAsync();
        }

        public async Task AddLoginFailedRecord(string username, string ipAddress, string userAgent)
        {
            // There is no profile lookup here, so the username is stored as given, without
            // checking it against any account.
            await _storageContext.UserLoginLogs.AddAsync(new UserLoginLog()
            {
                Action = "Login",
                IpAddress = ipAddress,
                Status = "Failed",
                UserAgent = userAgent,
                Username = username,
            });
            await _storageContext.SaveChangesAsync();
        }

        public async Task AddLogoutRecord(IPrincipal user, string ipAddress, string userAgent)
        {
            // Same lookup as AddLoginRecord; only Action differs from a successful login row.
            var profile = await _profileService.GetSummary(user.GetUserId());
            await _storageContext.UserLoginLogs.AddAsync(new UserLoginLog()
            {
                Action = "Logout",
                IpAddress = ipAddress,
                ProfileId = profile?.Id,
                Status = "Success",
                UserAgent = userAgent,
                Username = user.GetUserId(),
            });
            await _storageContext.SaveChangesAsync();
        }
    }
}
