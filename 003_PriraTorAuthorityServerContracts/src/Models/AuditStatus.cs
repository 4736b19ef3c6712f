/*
 * Reports the audit database file size and the logs folder size, both as longs.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class AuditStatus
    {
        public long AuditDatabaseFileSize { set; get; }
        public long LogsFolderSize { set; get; }
    }
}
