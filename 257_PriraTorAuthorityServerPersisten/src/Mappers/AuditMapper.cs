/*
 * Converts license request log entries in both directions between the persistence DTO and the
 * contract model, storing timestamps as UTC and handing them back in local time.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;

internal static class AuditMapper
{
    /// <summary>
    /// A null AlreadyConnected or Success flag in the row becomes its type's default value, so the
    /// read model never carries null for either.
    /// </summary>
    public static LicenseRequestLog Map(LicenseRequestLogDto entity)
    {
        return new LicenseRequestLog
        {
            Action = entity.Action,
            AlreadyConnected = entity.AlreadyConnected.GetValueOrDefault(),
            Created = entity.Created.ToLocalTime(),
            DomainName = entity.DomainName,
            ErrorModel = entity.ErrorModel,
            ErrorModelType = entity.ErrorModelType,
            ID = entity.Id,
            LicenseFileName = entity.LicenseFileName,
            LicensePoolName = entity.LicensePoolName,
            MachineName = entity.MachineName,
            Message = entity.Message,
            SeatNumber = entity.SeatNumber,
            Success = entity.Success.GetValueOrDefault(),
            UserName = entity.UserName,
        };
    }

    /// <summary>
    /// Created is written as its UTC DateTime and the read overload turns it back with ToLocalTime,
    /// so a round trip keeps the same instant but shows it in the local zone.
    /// </summary>
    public static LicenseRequestLogDto Map(LicenseRequestLog model)
    {
        return new LicenseRequestLogDto
        {
            Action = model.Action,
            AlreadyConnected = model.AlreadyConnected,
            Created = model.Created.UtcDateTime,
            DomainName = model.DomainName,
            ErrorModel = model.ErrorModel,
            ErrorModelType = model.ErrorModelType,
            Id = model.ID,
            LicenseFileName = model.LicenseFileName,
            LicensePoolName = model.LicensePoolName,
            MachineName = model.MachineName,
            Message = model.Message,
            SeatNumber = model.SeatNumber,
            Success = model.Success,
            UserName = model.UserName
        };
    }
}
