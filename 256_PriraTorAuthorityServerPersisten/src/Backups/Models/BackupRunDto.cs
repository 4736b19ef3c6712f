/*
 * Holds one BackupRun row: which backup ran, its output, file name and errors, when the row was
 * created and whether it is soft-deleted.
 */
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Backups.Models
{
    public class BackupRunDto
    {
        /// <summary>
        /// Auto incremented ID, used as the PK
        /// </summary>
        public int Id { get; set; }

        public string BackupId { get; set; }
        public string Output { get; set; }
        public string FileName { get; set; }
        public string Errors { get; set; }
        public DateTime Created { get; set; }
        public bool? Deleted { get; set; }
    }
}
