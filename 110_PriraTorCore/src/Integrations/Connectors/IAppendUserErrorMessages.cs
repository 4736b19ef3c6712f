// Interface the code implements and calls; written from its implementors (ConnectorContext.cs).
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Core.Common;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Connectors.Client;
using System.Windows.Forms;

namespace PriraTor.Core.Integrations.Connectors;

/// <summary>
/// Besides collecting user error messages, it gives connector code logging, the connection id,
/// run-mode flags, a dialog filter, a service registry, progress, previous document references,
/// settings and SystemValueEx.
/// </summary>
public interface IAppendUserErrorMessages
{
    ILogger Logger { get; }
    string ConnectionId { get; }
    bool RunningAsService { get; }
    bool RoutingMode { get; }
    DialogFilter AcceptableDialogs { get; }
    void AddSingleton<TService>(TService instance);
    T GetService<T>();
    /// <summary>
    /// Takes a message with format arguments, while AppendAll adds messages that are already
    /// finished strings, several at a time.
    /// </summary>
    void LogUserErrorMessage(string error_message, params object[] args);
    void AppendAll(IReadOnlyList<string> user_error_messages);
    nint OwnerWindowHandle { get; }
    IProgressItems ProgressItems { get; }
    IDocumentReferenceCollection PreviousDocumentReferences { get; }
    ISettings Settings { get; }
    ActionResult SystemValueEx(IExtendedParameters parameters_in, IExtendedParameters values_out);
    /// <summary>
    /// Dispose is a plain member here, not inherited from IDisposable, so a using statement over a
    /// variable of this interface type does not compile; call it explicitly.
    /// </summary>
    void Dispose();
}
