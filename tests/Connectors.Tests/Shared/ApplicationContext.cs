/*
 * Stands in for the application when it runs an action unattended. Services and placeholder values
 * are optional. Calls that would need the application (system values, dialogs, an owner window)
 * answer Error, None or zero. User errors and progress items are collected in lists that tests
 * read after the call.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;

namespace Connectors.Tests.Shared;

/// <summary>
/// The context an application hands a connector action while it runs unattended (routing): no
/// dialogs, placeholders left as they are unless values are given (each value then passes through the
/// action's value mutation, as the application's replacer does), progress items and user errors recorded.
/// </summary>
internal sealed class ApplicationContext(IServiceProvider? services = null, IReadOnlyDictionary<string, string>? placeholders = null) : IContext
{
    public List<string> UserErrors { get; } = [];

    public ProgressList Progress { get; } = new();

    public ListLogger Log { get; } = new();

    public ILogger Logger => Log;
    /// <summary>
    /// With no provider, every lookup yields default, so any connector needing a service gets null.
    /// </summary>
    public T? GetService<T>() => services is null ? default : (T?)services.GetService(typeof(T));
    public string ConnectionId => "test";
    public ActionResult SystemValue(string value_name, ref string system_value) => ActionResult.Error;
    public ActionResult SystemValueEx(IExtendedParameters parameters_in, IExtendedParameters values_out) => ActionResult.Error;
    /// <summary>
    /// Replaces each "&lt;&lt;Key&gt;&gt;" in turn. For example, with Key=Year, Value=2026 and no
    /// mutation, "out/&lt;&lt;Year&gt;&gt;" becomes "out/2026". Unknown placeholders stay as
    /// written, and null input passes through.
    /// </summary>
    public string? ReplacePlaceholders(string? input_text, ReplacePlaceholderOptions? options = null, Func<string, string>? value_mutate = null) =>
        placeholders is null || input_text is null ? input_text
            : placeholders.Aggregate(input_text, (text, placeholder) => text.Replace("<<" + placeholder.Key + ">>", value_mutate is null ? placeholder.Value : value_mutate(placeholder.Value)));
    public IntPtr OwnerWindowHandle => IntPtr.Zero;
    public IProgressItems ProgressItems => Progress;
    /// <summary>
    /// A new empty collection is returned on each read, so an action never sees earlier references.
    /// </summary>
    public IDocumentReferenceCollection PreviousDocumentReferences => new PriraTor.ConnectorHost.Client.DocumentReferences();
    public bool RunningAsService => true;
    public bool RoutingMode => true;
    public DialogFilter AcceptableDialogs => DialogFilter.None;
    /// <summary>
    /// The message is formatted only when arguments are given, so a message containing braces and
    /// no arguments is stored unchanged.
    /// </summary>
    public void LogUserErrorMessage(string error_message, params object[] args) => UserErrors.Add(args.Length > 0 ? string.Format(error_message, args) : error_message);

    /// <summary>
    /// CreateItem adds each item to the list before returning it, so the test can inspect every
    /// item later.
    /// </summary>
    internal sealed class ProgressList : List<IProgressItem>, IProgressItems
    {
        public IProgressItem CreateItem(string title, string status_message, int status_max = 100, int status_value = 0)
        {
            var item = new Item { Title = title, StatusMessage = status_message, StatusMax = status_max, StatusValue = status_value };
            Add(item);
            return item;
        }
    }

    private sealed class Item : IProgressItem
    {
        public string Title { get; set; } = string.Empty;
        public int StatusValue { get; set; }
        public int StatusMax { get; set; }
        public string StatusMessage { get; set; } = string.Empty;
        public bool Completed { get; private set; }
        public bool UserCancelled { get; set; }
        /// <summary>
        /// Complete sets only the message and the flag and leaves StatusValue where it was.
        /// </summary>
        public void Complete(string status_message) { StatusMessage = status_message; Completed = true; }
        public void Update(string status_message, int status_value) { StatusMessage = status_message; StatusValue = status_value; }
        public void Dispose() { }
    }
}
