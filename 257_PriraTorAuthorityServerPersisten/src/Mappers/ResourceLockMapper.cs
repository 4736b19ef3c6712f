/*
 * Turns a stored resource lock row into ResourceLockData, taking the ID from ResourceId and
 * showing times in local time; a null Expires becomes the default DateTimeOffset in local time
 * rather than null.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;

internal static class ResourceLockMapper
{
    public static ResourceLockData Map(ResourceLockDto dto)
    {
        return new ResourceLockData
        {
            ID = dto.ResourceId,
            Expires = dto.Expires.GetValueOrDefault().LocalDateTime,
            Created = dto.Created.LocalDateTime,
            User = dto.User,
            Machine = dto.Machine,
            Resource = dto.Resource,
        };
    }
}
