/*
 * Builds licensing models from their persistence rows, in one direction only: on-hold machines,
 * pool machines, license files and connected clients.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Licensing;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;

internal static class LicenseMapper
{
    public static OnHoldEntry Map(OnHoldMachineDto dto)
    {
        return new OnHoldEntry
        {
            MachineName = dto.MachineName,
            ReleaseTime = dto.ReleaseTime,
        };
    }

    public static Machine Map(MachineDto dto)
    {
        return new Machine
        {
            PoolIndex = dto.PoolId,
            MachineName = dto.MachineName
        };
    }

    public static LicenseFile Map(LicenseFileDto dto, ILogger logger)
    {
        // The file is created with the given logger and empty strings for both constructor
        // arguments, then filled from the row. ConfirmedCount and LicenseCountWasReset are set to
        // fixed values on every call rather than read from the row, and null duplicate or missing
        // flags become their default value.
        var license_file = new LicenseFile(logger, "", "")
        {
            FileIndex = dto.Id,
            FileName = dto.Filename,
            ModDate = dto.FileModDate.LocalDateTime,
            Text = dto.LicenseText,
            Count = dto.Seats,
            IsDuplicate = dto.FileIsDuplicate.GetValueOrDefault(),
            FileIsMissing = dto.FileIsMissing.GetValueOrDefault(),
            ConfirmedCount = string.Empty,
            LicenseCountWasReset = false
        };

        return license_file;
    }

    public static ClientDetails Map(ClientDetailsDto dto)
    {
        // LastCheck is copied as stored, while ConnectedSince is converted to local time.
        var model = new ClientDetails
        {
            ClientIndex = dto.Id,
            ComputerName = dto.ComputerName,
            DomainName = dto.DomainName,
            UserName = dto.UserName,
            LastCheck = dto.LastCheck,
            ConnectedSince = dto.ConnectedSince.ToLocalTime(),
        };

        return model;
    }
}
