/*
 * Converts audit log rows between the persistence DTO and the contract model in both directions.
 * It fills in defaults for values the DTO may leave unset and moves timestamps between UTC storage
 * and local time.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Persistence.Sqlite.Audit.Models;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Audit;

/// <summary>
/// Maps DTOs to contract models.
/// </summary>
internal static class Mapper
{
    #region Public Methods

    /// <summary>
    /// A null AlreadyConnected or Success reads as false. Created comes back through ToLocalTime,
    /// so a value stored as 08:00 UTC shows as 10:00 on a host two hours ahead of UTC.
    /// </summary>
    public static LicenseRequestLog Map(LicenseRequestLogDto entity)
    {
        return new LicenseRequestLog
        {
            ID = entity.Id,
            Action = entity.Action,
            AlreadyConnected = entity.AlreadyConnected ?? false,
            Created = entity.Created.ToLocalTime(),
            DomainName = entity.DomainName,
            ErrorModel = entity.ErrorModel,
            ErrorModelType = entity.ErrorModelType,
            LicenseFileName = entity.LicenseFileName,
            LicensePoolName = entity.LicensePoolName,
            MachineName = entity.MachineName,
            Message = entity.Message,
            SeatNumber = entity.SeatNumber,
            Success = entity.Success ?? false,
            UserName = entity.UserName
        };
    }

    /// <summary>
    /// Created is written as UtcDateTime, so a model time of 10:00 at +02:00 is stored as 08:00.
    /// The Id is copied too, so a round-tripped row keeps its identity.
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
    #endregion Public Methods
}
