/*
 * Reports the total backup restore size, the drive's free space and the total backup restore
 * count, all as longs.
 */
namespace PriraTor.AuthorityServer.Contracts.Response
{ 
    public class BackupStorageInfo
    {
        public long TotalBackupsRestoreSize { get; set; }
        public long DriveAvailableFreeSpace { get; set; }
        public long TotalBackupRestoreCount  { get; set; }
    }
}
