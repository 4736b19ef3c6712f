/*
 * Keeps an in-memory list of user sessions per module and decides whether each request fits the
 * module's licensed concurrent-user limit, which is read from the license's ConcurrentUsers
 * option. Without a positive limit, every request is allowed and the status methods return null. A
 * session counts as active until 30 seconds pass without an approved request, or until it is
 * marked removed. CurrentUserStatus and GetModuleStatus read the same list to explain rejections
 * and report counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Serilog;

namespace PriraTor.WebApps.License.ConcurrentUsers;

public class ConcurrentUserServiceBase:IConcurrentUserService
{
    /// <summary>
    /// The lock is static, so one lock is shared by every service instance; it guards only the add
    /// in CanUse.
    /// </summary>
    private static readonly SemaphoreSlim Lock = new SemaphoreSlim(1);
    /// <summary>
    /// Seconds of inactivity after which an active session stops counting toward the limit.
    /// </summary>
    private const int secondBuffer = 30;
    private readonly ILicenseManager _licenseManager;

    public IEnumerable<ConcurrentUser> ConcurrentUsers => CurrentUsers;

    private readonly ILogger _logger = Log.ForContext<ConcurrentUserServiceBase>();
    /// <summary>
    /// Entries are only added in this class, and the SessionRemoved and IsActive flags on each
    /// entry drive all decisions.
    /// </summary>
    private List<ConcurrentUser> CurrentUsers = new List<ConcurrentUser>();

    public ConcurrentUserServiceBase(ILicenseManager licenseManager)
    {
        _licenseManager = licenseManager;
    }

    /// <summary>
    /// The order of steps matters: expire idle sessions, find or create the entry, reject a removed
    /// session, let an already active one through, and admit an inactive one only if the module's
    /// active count is below the limit. For example, with a limit of 2 and two users active 10
    /// seconds ago, a third is rejected; if one of them went idle 31 seconds ago, it is expired and
    /// the third is admitted.
    /// </summary>
    public async Task<bool> CanUse(string module,string sessionId, string userId)
    {
        var maxUsers = GetMaximumUsers(module);
        if (!maxUsers.HasValue)
        {
            _logger.Debug("Unable to retrieve license info for module " + module);
            return true;
        }

        //Update all possible sessions
        UpdateAllActions();
        
        // for each sessionId there should only be one access by one user
        var currentUser = CurrentUsers.Where(y=>y.UserId == userId && y.Module == module && y.SessionId == sessionId).FirstOrDefault();
        if (currentUser == null)
        {
            await Lock.WaitAsync(); 
            try{
                currentUser = new ConcurrentUser(module, userId, sessionId);
                CurrentUsers.Add(currentUser);
            }
            finally
            {
                Lock.Release();  
            }
        }
        
        if (currentUser.SessionRemoved)
        {
            _logger.Information($"Rejected access to {module} for user {userId} as they had been removed by an admin");
            return false;
        }

        if (currentUser.IsActive)
        {
            currentUser.UpdateLastAction();
            return true;
        }       
        
        //If the concurrent user count is less than the maximum number of concurrent users then approve
        var count = CurrentUsers.Count(y=>y.IsActive && y.Module == module);
        if (count < maxUsers)
        {
            currentUser.UpdateLastAction();
            return true;
        }

        _logger.Information($"Rejected access to {module} for user {userId} as maximum users has been reached");
        return false;
    }

    /// <summary>
    /// Reads the ConcurrentUsers option of the first matching module. For example, "5" gives 5,
    /// while "0", "-1", "abc" or a missing option give null.
    /// </summary>
    private int? GetMaximumUsers(string module)
    {
        if (_licenseManager?.License?.LicensedModules?.Any() != true)
        {
            return null;
        }
        var maximumUsers = _licenseManager.License.LicensedModules.Where(y => y.Name == module)
            .Select(y => y.Options.Where(x => x.Name == "ConcurrentUsers").FirstOrDefault())?.FirstOrDefault()?.Value;
 
        //If can't retrieve the max user count then approve
        if (int.TryParse(maximumUsers, out var parsedUsersId) && parsedUsersId > 0)
        {
            return parsedUsersId;
        }

        return null;
    }

    /// <summary>
    /// Turns sessions inactive when they have been idle past the buffer or were removed. Entries
    /// with no LastAction are not timed out.
    /// </summary>
    private void UpdateAllActions()
    {
        CurrentUsers.ForEach(user =>
        {
            if (user.IsActive && user.LastAction.HasValue &&
                (DateTimeOffset.UtcNow - user.LastAction.Value).TotalSeconds > secondBuffer)
            {
                user.IsActive = false;
            }

            if (user.SessionRemoved)
            {
                user.IsActive = false;
            }
        });
    }

    /// <summary>
    /// Builds the message for a rejected request. A removed session gets a log-out notice, and
    /// anything else is reported as the limit being reached. Returns null when no limit applies or
    /// no entry exists.
    /// </summary>
    public CurrentUserStatus CurrentUserStatus(string module, string sessionId, string userId)
    {
        var maximumUsers = GetMaximumUsers(module);
        if (!maximumUsers.HasValue)
        {
            return null;
        }
        // for each sessionId there should only be one access by one user
        var currentUser = CurrentUsers.Where(y=>y.Module == module && y.SessionId == sessionId && y.UserId == userId).FirstOrDefault();
        
        if (currentUser == null)
        {
            return null;
        }
        
        if (currentUser.SessionRemoved)
        {
            var status = new CurrentUserStatus()
            {
                Title = "Your " + GetUserModuleName(module) + " session has been removed",
                Message = $"An administrator has removed your {GetUserModuleName(module)} session. You will need to log out and log back in again to continue using the {GetUserModuleName(module)} module.",
                Action = "LogOut",
                Module = module
            };
            return status;
        }

        
        var reject = new CurrentUserStatus()
        {
            Title = "The user limit has been reached for " + GetUserModuleName(module),
            Message = $"The license for {GetUserModuleName(module)} only allows for a maximum of {maximumUsers} concurrent users and that limit has been reached.",
            Action = "Please contact your administrator or try again later.",
            Module = module
        };
        return reject;

    }

    /// <summary>
    /// Counts entries marked active without expiring idle ones first, so the count reflects the
    /// last CanUse refresh.
    /// </summary>
    public ModuleUserStatus GetModuleStatus(string module)
    {
        var maximumUsers = GetMaximumUsers(module);
        if (!maximumUsers.HasValue)
        {
            return null;
        }

        var currentUsers = (CurrentUsers.Where(y => y.Module == module && y.IsActive)).Count();

        
        
        return new ModuleUserStatus()
        {
            MaximumUsers = maximumUsers,
            CurrentUserCount = currentUsers,
            Module = module
        };
    }

    /// <summary>
    /// Maps module codes to display names. Unknown codes give an empty string, which leaves a blank
    /// in the status messages.
    /// </summary>
    public string GetUserModuleName(string module)
    {
        switch (module)
        {
            case "RIA":
                return "Indexing";
            case "DFA":
                return "Forms";
            default:
                return "";
        }
    }
}
