/*
 * One stored user setting row; the repository filters it by Username and Name, and
 * UserSettingMapper copies all five fields.
 */
using System;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

public class UserSettingDto
{
    public int ID { get; set; }

    public string Username { get; set; }

    public string Name { get; set; }

    public string Value { get; set; }

    public DateTime Created { get; set; }
}
