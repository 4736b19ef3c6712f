/*
 * Plain mutable record of a backup job, holding its name, target location, JSON configuration and
 * schedule, notification options, run limit and run state, with no behavior of its own.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class BackupDto
  {
    public int Id { get; set; }
    public string Name { get; set; }
    public string Location { get; set; }
    public string ConfigurationJson { get; set; }
    public string NotificationEmailAddress { get; set; }
    /// <summary>
    /// The nullable flags here keep null distinct from false, so each reader must choose its own
    /// default.
    /// </summary>
    public bool? Deleted { get; set; }
    public bool? LastRunSuccessful { get; set; }
    public string ScheduleConfigurationJson { get; set; }
    public DateTimeOffset? NextRun { get; set; }
    public DateTimeOffset? LastCompleted { get; set; }
    public DateTimeOffset Created { get; set; }
    public bool? SendSuccessEmails { get; set; }
    public int RunLimit { get; set; }
  }
}
