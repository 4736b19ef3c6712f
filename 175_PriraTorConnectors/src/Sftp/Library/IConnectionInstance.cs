/*
 * A disposable owner of one ISftpClient, exposed through Instance.
 */
namespace PriraTor.Connectors.Sftp.Library
{
    internal interface IConnectionInstance : IDisposable
    {
        ISftpClient Instance { get; }
    }
}
