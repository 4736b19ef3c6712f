/*
 * Passed to connector actions as their context. It resolves services from the connector's
 * provider, hands placeholder replacement to a PlaceholderReplacer and gathers user error messages
 * so a request result can return them. Messages are also shown in a message box only in
 * interactive runs. The last few members throw NotSupportedException.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using System.Windows.Forms;

namespace PriraTor.ConnectorHost.Client;

internal sealed class ConnectorContext : IContext
{
    private readonly IServiceProvider _serviceProvider;
    private readonly PlaceholderReplacer _placeholderReplacer;
    private readonly ILogger _logger;
    /// <summary>
    /// Filled by LogUserErrorMessage and emptied by ConsumeUserErrorMessages.
    /// </summary>
    private readonly List<string> _userErrorMessages = new();

    public ConnectorContext(IServiceProvider service_provider, PlaceholderReplacer placeholder_replacer, ILogger logger)
    {
        _logger = logger;
        _placeholderReplacer = placeholder_replacer;
        _serviceProvider = service_provider;
    }

    #region IContext

    public required nint OwnerWindowHandle { get; init; }

    public required IDocumentReferenceCollection PreviousDocumentReferences { get; init; }

    public required bool RunningAsService { get; init; }

    public required bool RoutingMode { get; init; }

    public required DialogFilter AcceptableDialogs { get; init; }

    public ILogger Logger
    {
        get { return _logger; }
    }

    public T GetService<T>()
    {
        // Uses the DI GetService extension, so an unregistered T yields default rather than an
        // exception.
        return _serviceProvider.GetService<T>();
    }

    public void LogUserErrorMessage(string error_message, params object[] args)
    {
        // string.Format runs only when arguments are given, so a message with literal braces and
        // no arguments is stored unchanged. For example, "Field {0} is empty" with "Title" becomes
        // "Field Title is empty".
        if(args is not null && args.Length > 0)
        {
            error_message = string.Format(error_message, args);
        }

        // The message is kept whether or not a dialog is shown.
        _userErrorMessages.Add(error_message);

        // A dialog appears only outside routing mode, outside service runs, and when the
        // UserFeedback flag is set in AcceptableDialogs.
        if (!RoutingMode && !RunningAsService && (AcceptableDialogs & DialogFilter.UserFeedback) != 0)
        {
            ShowUserErrorMessage(error_message);
        }
    }

    // Kept apart so that only showing the dialog needs Windows Forms: the unattended paths run
    // where the desktop runtime is absent.
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void ShowUserErrorMessage(string error_message)
    {
        MessageBox.Show(error_message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    public IReadOnlyList<string>? ConsumeUserErrorMessages()
    {
        // Returns null rather than an empty list when nothing was logged.
        if (_userErrorMessages.Count == 0)
        {
            return null;
        }
            

        // Copied before clearing, so each message is returned by one call only.
        var item_messages = _userErrorMessages.ToArray();
        _userErrorMessages.Clear();

        return item_messages;
    }

    public string ReplacePlaceholders(string input_text, ReplacePlaceholderOptions? options = null, Func<string, string>? value_mutate = null)
    {
        return _placeholderReplacer.ReplacePlaceholders(input_text, options, value_mutate);
    }

    // ------------------------------------------------------------------------------------------------------------------------

    public string ConnectionId
    {
        // Connector code that reads any of these members gets NotSupportedException from this
        // host.
        get { throw new NotSupportedException(); }
    }

    public IProgressItems ProgressItems
    {
        get { throw new NotSupportedException(); }
    }

    public ActionResult SystemValue(string value_name, ref string system_value)
    {
        throw new NotSupportedException();
    }

    public ActionResult SystemValueEx(IExtendedParameters parameters_in, IExtendedParameters values_out)
    {
        throw new NotSupportedException();
    }

    #endregion
}
