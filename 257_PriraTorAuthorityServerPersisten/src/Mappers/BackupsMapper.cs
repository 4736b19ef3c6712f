/*
 * Converts backup definitions and backup run records in both directions between persistence DTOs
 * and contract models. Every write turns its timestamps into UTC and every read turns them back
 * into local time, while nullable flags in the DTO are read as their default value.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;

internal static class BackupsMapper
{
    /// <summary>
    /// A null SendSuccessEmails, Deleted or LastRunSuccessful becomes its default value, while a
    /// null NextRun or LastCompleted stays null because of the conditional access.
    /// </summary>
    public static Backup Map(BackupDto dto)
    {
        return new Backup
        {
            ID = dto.Id,
            Name = dto.Name,
            Location = dto.Location,
            ConfigurationJSON = dto.ConfigurationJson,
            NotificationEmailAddress = dto.NotificationEmailAddress,
            SendSuccessEmails = dto.SendSuccessEmails.GetValueOrDefault(),
            Deleted = dto.Deleted.GetValueOrDefault(),
            LastRunSuccessful = dto.LastRunSuccessful.GetValueOrDefault(),
            Created = dto.Created.ToLocalTime(),
            ScheduleConfigurationJSON = dto.ScheduleConfigurationJson,
            NextRun = dto.NextRun?.ToLocalTime(),
            LastCompleted = dto.LastCompleted?.ToLocalTime(),
            RunLimit = dto.RunLimit,
        };
    }

    /// <summary>
    /// Null next-run and last-completed times are written as null, so reading them back yields
    /// null.
    /// </summary>
    public static BackupDto Map(Backup model)
    {
        // Created is converted without a null check, unlike the two optional schedule times, which
        // pass null through.
        var backup = new BackupDto
        {
            Id = model.ID,
            Name = model.Name,
            Location = model.Location,
            ConfigurationJson = model.ConfigurationJSON,
            NotificationEmailAddress = model.NotificationEmailAddress,
            SendSuccessEmails = model.SendSuccessEmails,
            Deleted = model.Deleted,
            LastRunSuccessful = model.LastRunSuccessful,
            Created = model.Created.UtcDateTime,
            ScheduleConfigurationJson = model.ScheduleConfigurationJSON,
            NextRun = model.NextRun?.UtcDateTime,
            LastCompleted = model.LastCompleted?.UtcDateTime,
            RunLimit = model.RunLimit,
        };

        return backup;
    }

    /// <summary>
    /// The run's Id and BackupId are copied as they are, and only Created is shifted into local
    /// time.
    /// </summary>
    public static BackupRun Map(BackupRunDto dto)
    {
        return new BackupRun
        {
            Id = dto.Id,
            BackupId = dto.BackupId,
            FileName = dto.FileName,
            Output = dto.Output,
            Errors = dto.Errors,
            Created = dto.Created.ToLocalTime(),
        };
    }

    /// <summary>
    /// Created is unwrapped with .Value, so a BackupRun whose Created is null throws
    /// InvalidOperationException here; it must be set before the run is mapped for saving.
    /// </summary>
    public static BackupRunDto Map(BackupRun model)
    {
        return new BackupRunDto
        {
            Id = model.Id,
            BackupId = model.BackupId,
            FileName = model.FileName,
            Output = model.Output,
            Errors = model.Errors,
            Created = model.Created!.Value.UtcDateTime
        };
    }
}
