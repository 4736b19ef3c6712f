/*
 * Extends Backup with typed configuration, schedule and storage info objects beside its inherited
 * JSON strings.
 */
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Contracts.Response
{
    public class BackupResponse : Backup
    { 
        public BackupConfiguration Configuration { get; set; }
        public BackupSchedule BackupSchedule { get; set; }
        public BackupStorageInfo StorageInfo { get; set; }
    }
}
