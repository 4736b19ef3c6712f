/*
 * Wraps an SFTP client so that disposing the wrapper simply disposes that client.
 */
namespace PriraTor.Connectors.Sftp.Library;

internal class DisposableConnection : IConnectionInstance
{
    public DisposableConnection(ISftpClient instance)
    {
        Instance = instance;
    }

    public ISftpClient Instance { get; }

    public void Dispose()
    {
        Instance?.Dispose();
    }
}
