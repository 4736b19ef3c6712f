// Written for the build: the user group models that AdministrationGroupsController takes and returns and
// the group handlers map (AdministrationGroupProfile) to and from 017's UserGroup; not shipped. Members
// mirror UserGroup and UserGroupUser.
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Groups;

/// <summary>
/// A group of users, made here or synced from the sign-in directory (Key is then its directory id).
/// </summary>
public class UserGroupModel
{
    public Guid Id { get; set; }
    public string Key { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool Enabled { get; set; } = true;
    public List<UserGroupUserModel> Users { get; set; } = new();
}

/// <summary>
/// A member of a user group.
/// </summary>
public class UserGroupUserModel
{
    public Guid Id { get; set; }
    public string Key { get; set; }
    public string Name { get; set; }
    public string UserId { get; set; }
    public string Email { get; set; }
    public string Source { get; set; }
}

/// <summary>
/// One page of enabled groups matching the filter.
/// </summary>
public class GetUserGroupsResponse
{
    public List<UserGroupModel> Groups { get; set; }

    /// <summary>Groups matching the filter, before paging.</summary>
    public int Count { get; set; }

    /// <summary>All enabled groups.</summary>
    public int TotalCount { get; set; }
}

/// <summary>
/// Whether a group sync runs, and how the current or last one went.
/// </summary>
public class GroupSyncStatusModel
{
    public bool Running { get; set; }
    public string Status { get; set; }
}
