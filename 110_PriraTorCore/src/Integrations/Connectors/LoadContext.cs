/*
 * Supplies a minimal connector context in which only the logger, placeholder replacement and a few
 * fixed flags work. Placeholder text is handed to the injected replacer. Routing mode is reported
 * as on, no dialogs are acceptable and the owner window handle is zero. Members needing a
 * connection id, progress, previous references, services, system values or user error logging
 * throw NotSupportedException, so connector code given this context must not touch them.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Core.Integrations.Connectors;

internal sealed class LoadContext : IContext
{
    readonly ConnectorPlaceholderReplacer _placeholderReplacer;

    public LoadContext(Microsoft.Extensions.Logging.ILogger logger, ConnectorPlaceholderReplacer placeholder_replacer)
    {
        Logger = logger;
        _placeholderReplacer = placeholder_replacer;
    }

    public Microsoft.Extensions.Logging.ILogger Logger { get; }

    public string ConnectionId => throw new NotSupportedException();

    public nint OwnerWindowHandle => IntPtr.Zero;

    public IProgressItems ProgressItems => throw new NotSupportedException();

    public IDocumentReferenceCollection PreviousDocumentReferences => throw new NotSupportedException();

    /// <summary>
    /// Reads the application-wide flag on every access rather than storing it.
    /// </summary>
    public bool RunningAsService => Common.ApplicationInstance.RunningAsServiceOrConsole;

    public bool RoutingMode => true;

    public DialogFilter AcceptableDialogs => DialogFilter.None;

    public T GetService<T>() => throw new NotSupportedException();

    public ActionResult SystemValue(string value_name, ref string system_value)
    {
        throw new NotSupportedException();
    }

    public ActionResult SystemValueEx(IExtendedParameters parameters_in, IExtendedParameters values_out)
    {
        throw new NotSupportedException();
    }

    public string ReplacePlaceholders(string input_text, ReplacePlaceholderOptions? options = null, Func<string, string>? value_mutate = null)
    {
        return _placeholderReplacer.ReplacePlaceholders(input_text, options, value_mutate);
    }

    public void LogUserErrorMessage(string error_message, params object[] args)
    {
        throw new NotSupportedException();
    }
}
