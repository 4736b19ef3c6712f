/*
 * Builds licensing contract objects from stored DTOs for on-hold machines, machines, license files
 * and clients; mapping runs only from DTO to model.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Licensing;
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority;
internal static class LicenseMapper
{
    public static OnHoldEntry MapOnHoldEntry(OnHoldMachineDto dto)
    {
        return new OnHoldEntry
        {
            MachineName = dto.MachineName,
            ReleaseTime = dto.ReleaseTime
        };
    }

    /// <summary>
    /// The stored PoolId becomes the model's PoolIndex.
    /// </summary>
    public static Machine MapMachine(MachineDto dto)
    {
        return new Machine
        {
            PoolIndex = dto.PoolId,
            MachineName = dto.MachineName
        };
    }

    /// <summary>
    /// The logger goes to the LicenseFile constructor. Null duplicate and missing flags read as
    /// false, while ConfirmedCount starts empty and LicenseCountWasReset starts false instead of
    /// being read from the DTO.
    /// </summary>
    public static LicenseFile MapLicenseFile(LicenseFileDto dto, ILogger logger)
    {
        return new LicenseFile(logger)
        {
            FileIndex = dto.ID,
            FileName = dto.Filename,
            ModDate = dto.FileModDate,
            Text = dto.LicenseText,
            Count = dto.Seats,
            IsDuplicate = dto.FileIsDuplicate ?? false,
            FileIsMissing = dto.FileIsMissing ?? false,
            ConfirmedCount = string.Empty,
            LicenseCountWasReset = false
        };
    }

    /// <summary>
    /// Only ConnectedSince is converted to local time; LastCheck is copied as stored.
    /// </summary>
    public static ClientDetails MapClientDetails(ClientDetailsDto dto)
    {
        return new ClientDetails
        {
            ClientIndex = dto.ID,
            ComputerName = dto.ComputerName,
            DomainName = dto.DomainName,
            UserName = dto.UserName,
            LastCheck = dto.LastCheck,
            ConnectedSince = dto.ConnectedSince.ToLocalTime()
        };
    }
}
