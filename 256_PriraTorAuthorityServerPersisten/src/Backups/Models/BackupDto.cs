using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Backups.Models
{
    public class BackupDto
    {
        /// <summary>
        /// Auto incremented ID, used as the PK
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// A friendly name to identify the backup being done, should be user provided.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The end location for the backup, can be local a network location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Some JSON containing the configuration of your backup e.g. FTP addresses, etc...
        /// This should be custom encrpyted by the backup provider.
        /// </summary>
        public string ConfigurationJson { get; set; }

        /// <summary>
        /// Your end email address for the notifications to be sent to
        /// </summary>
        public string NotificationEmailAddress { get; set; }

        /// <summary>
        /// Has this been deleted
        /// </summary>
        public bool? Deleted { get; set; }

        /// <summary>
        /// Representes the last attempted backup run. Was it successful
        /// </summary>
        public bool? LastRunSuccessful { get; set; }

        public string ScheduleConfigurationJson { get; set; }
        /// <summary>
        /// Holds NULL when the repository saves a backup without a next run.
        /// </summary>
        public DateTime? NextRun { get; set; }
        public DateTime? LastCompleted { get; set; }

        /// <summary>
        /// Filled by the database default CURRENT_TIMESTAMP on insert.
        /// </summary>
        public DateTime Created { get; set; }
        public bool? SendSuccessEmails { get; set; }
        /// <summary>
        /// Zero is the schema default when no value is written.
        /// </summary>
        public int RunLimit { get; set; }
    }
}
