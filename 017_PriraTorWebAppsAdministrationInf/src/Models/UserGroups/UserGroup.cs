/*
 * A user group and its member users. Both types assign a fresh Guid on construction. When read
 * from XML, the stored Id then overwrites that Guid, so ids survive a reload. A new group is
 * enabled and has an empty user list.
 */
using System;

using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;

public class UserGroup
{
    public Guid Id { get; set; } = Guid.NewGuid();
  
    public string Key { get; set; } //External Id
    public string Name { get; set; }
    public string Description { get; set; }
    public bool Enabled { get; set; } = true;
    
    public List<UserGroupUser> Users { get; set; } = new List<UserGroupUser>();
 
}

public class UserGroupUser
{
    /// <summary>
    /// Each new member gets its own random Guid unless one is loaded from storage.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Key { get; set; } //External Id
    public string Name { get; set; }
    public string UserId { get; set; } //Local User Id
    public string Email { get; set; }
    public string Source { get; set; } //AD, Azure, OAuth, Local, etc
}
