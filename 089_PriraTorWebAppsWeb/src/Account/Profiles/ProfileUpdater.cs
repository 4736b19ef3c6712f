/*
 * Creates or updates a user's profile through the profile service, then skips that user id for 30
 * minutes. Users with no id, or principals that are not ClaimsPrincipal, are ignored.
 */
using System;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Util;
using Microsoft.Extensions.Caching.Memory;

namespace PriraTor.WebApps.Web.Account.Profiles {
  internal class ProfileUpdater : IProfileUpdater {
    /// <summary>
    /// Static, so the 30-minute marks are shared by every ProfileUpdater instance in the process.
    /// </summary>
    private static readonly MemoryCache Cache = new MemoryCache(new MemoryCacheOptions());

    private readonly IProfileService _profileService;

    public ProfileUpdater(IProfileService profileService) { _profileService = profileService; }

    public async Task UpdateForUser(IPrincipal user) {
      var id = IdentityHelper.GetUserId(user);

      if (id.IsNullOrEmpty()) return;

      if (Cache.TryGetValue(id, out _)) return;

      if (!(user is ClaimsPrincipal principal))
        return;

      await _profileService.CreateOrUpdate(principal);

      // Set only after CreateOrUpdate completes, so a failed update leaves no mark and the next
      // call retries.
      Cache.Set(id, new { }, TimeSpan.FromMinutes(30));
    }
  }
}
