/*
 * Describes a stored backup job: its target location, notification settings, configuration and
 * schedule kept as JSON strings, a run limit, and state flags. NextRun and LastCompleted are
 * nullable, so either may be unset.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class Backup
    {
        public int ID { set; get; }
        public string Name { get; set; }
        public string Location { get; set; }
        public string ConfigurationJSON { get; set; }
        public string NotificationEmailAddress { get; set; }
        public bool SendSuccessEmails { set; get; }
        public bool Deleted { get; set; }
        public bool LastRunSuccessful { get; set; }
        public DateTimeOffset Created { get; set; }
        public string ScheduleConfigurationJSON { set; get; }
        public DateTimeOffset? NextRun { set; get; }
        public DateTimeOffset? LastCompleted { set; get; }
        public int RunLimit { set; get; }
    }
}
