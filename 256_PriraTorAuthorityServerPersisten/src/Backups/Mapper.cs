/*
 * Converts backups and backup runs between the contract models and the SQLite DTOs, in both
 * directions. Reading from storage turns null flags into false and applies ToLocalTime to stored
 * times. Writing takes UtcDateTime from the model's offset-aware times, so stored times are UTC. A
 * run's BackupId is text in storage and an int in the model.
 */
namespace PriraTor.AuthorityServer.Persistence.Sqlite.Backups;

internal static class Mapper
{
    /// <summary>
    /// The three nullable flags map to false when null. NextRun and LastCompleted stay null when
    /// null and otherwise become local time. RunLimit is copied unchanged.
    /// </summary>
    public static Contracts.Models.Backup Map(Persistence.Sqlite.Backups.Models.BackupDto dto)
    {
        var model = new Contracts.Models.Backup
        {
            ID = dto.Id,
            Name = dto.Name,
            Location = dto.Location,
            ConfigurationJSON = dto.ConfigurationJson,
            NotificationEmailAddress = dto.NotificationEmailAddress,
            SendSuccessEmails = dto.SendSuccessEmails ?? false,
            Deleted = dto.Deleted ?? false,
            LastRunSuccessful = dto.LastRunSuccessful ?? false,
            Created = dto.Created.ToLocalTime(),
            ScheduleConfigurationJSON = dto.ScheduleConfigurationJson,
            NextRun = dto.NextRun?.ToLocalTime(),
            LastCompleted = dto.LastCompleted?.ToLocalTime(),
            RunLimit = dto.RunLimit
        };

        return model;
    }

    public static Persistence.Sqlite.Backups.Models.BackupDto Map(Contracts.Models.Backup model)
    {
        var dto = new Persistence.Sqlite.Backups.Models.BackupDto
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
            RunLimit = model.RunLimit
        };

        return dto;
    }

    /// <summary>
    /// int.Parse turns a stored BackupId of "12" into 12, and throws FormatException for text that
    /// is not an integer, such as "abc".
    /// </summary>
    public static Contracts.Models.BackupRun Map(Persistence.Sqlite.Backups.Models.BackupRunDto dto)
    {
        var model = new Contracts.Models.BackupRun
        {
            Id = dto.Id,
            BackupId = int.Parse(dto.BackupId),
            FileName = dto.FileName,
            Output = dto.Output,
            Errors = dto.Errors,
            Created = dto.Created.ToLocalTime()
        };

        return model;
    }

    /// <summary>
    /// Created!.Value throws InvalidOperationException when model.Created is null, so a run needs
    /// Created set before this mapping.
    /// </summary>
    public static Persistence.Sqlite.Backups.Models.BackupRunDto Map(Contracts.Models.BackupRun model)
    {
        var dto = new Persistence.Sqlite.Backups.Models.BackupRunDto
        {
            Id = model.Id,
            BackupId = model.BackupId.ToString(),
            FileName = model.FileName,
            Output = model.Output,
            Errors = model.Errors,
            Created = model.Created!.Value.UtcDateTime
        };

        return dto;
    }
}
