/*
 * Declares a response class for backup restores with one string property.
 */
namespace PriraTor.AuthorityServer.Contracts.Response
{
    public class BackupRestoreResponse
    { 
        private string OutputMessage { set; get; }
    }
}
