/*
 * Copies ID, Created, Username, Name and Value of a UserSettingDto into a contract UserSetting,
 * unchanged; the settings repository uses it for both its list and single lookups.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using System.Linq.Expressions;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority;

internal static class UserSettingMapper
{
    public static UserSetting MapUserSetting(UserSettingDto dto)
    {
        return new UserSetting
        {
            ID = dto.ID,
            Created = dto.Created,
            Username = dto.Username,
            Name = dto.Name,
            Value = dto.Value,
        };
    }


}
