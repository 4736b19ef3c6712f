/*
 * Extends BackupRequest with the Id of the backup being updated.
 */
namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class UpdateBackupRequest : BackupRequest
    {
        public int Id { set; get; }
    }
}
