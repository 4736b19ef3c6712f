namespace PriraTor.WebApps.Administration.API.Requests.Logs;

/// <summary>
/// A log file's content and name, as the log download returns it.
/// </summary>
public class GetLogFileResponse : IDisposable
{
    public Stream Log { get; set; }

    public string Name { get; set; }

    public void Dispose() => Log?.Dispose();
}
