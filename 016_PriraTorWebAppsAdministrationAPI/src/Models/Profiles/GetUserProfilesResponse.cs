/*
 * Profile listing; Profiles is a public field, not a property, and starts empty.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Profiles;

public class GetUserProfilesResponse
{
    public int Count { get; set; }

    public List<UserProfile> Profiles = new();
}
