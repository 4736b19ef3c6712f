/*
 * Reads a stored user setting into the UserSetting contract model, in one direction only, showing
 * its Created time as a local DateTime and copying the username, name and value as they are.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;

internal static class UserSettingMapper
{
    public static UserSetting Map(UserSettingDto dto)
    {
        return new UserSetting
        {
            ID = dto.Id,
            Created = dto.Created.LocalDateTime,
            Username = dto.Username,
            Name = dto.Name,
            Value = dto.Value
        };
    }
}
