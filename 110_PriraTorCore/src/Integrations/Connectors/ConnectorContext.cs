/*
 * Gives a connector its per-connection context. It creates a dependency-injection scope from the
 * connector's service provider and places itself and the OAuth2 handler factory into accessors in
 * that scope, so scoped services can reach both. Instances registered through AddSingleton are
 * searched before the scope. User error messages build up in a list, with a warning box shown when
 * dialogs allow it. GetUserErrorMessage later joins them and by default clears them. SystemValue
 * looks a name up in the system parameters, then user values, then SMTP values. Dispose releases
 * the progress items, the handler factory and the scope.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Core.Common;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Connectors.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;
using IContext = PriraTor.Connectors.Sdk.Client.IContext;

namespace PriraTor.Core.Integrations.Connectors
{
    public class ConnectorContext : IContext, IAppendUserErrorMessages, IDisposable
    {
        private readonly ILogger _logger;
        private readonly AppContext _appContext;
        /// <summary>
        /// Local registrations are searched in insertion order. For a duplicated type, the first
        /// instance added wins.
        /// </summary>
        private readonly List<ServiceDescriptor> _services = new List<ServiceDescriptor>();
        private readonly List<string> _userErrorMessages;
        private readonly IWrappedWindowReference _ownerWindow;
        private readonly IOAuth2AuthenticationHandlerFactory _authenticationHandlerFactory;
        private readonly ProgressItems _progressItems;
        private readonly ConnectorPlaceholderReplacer _placeholderReplacer;

        /// <summary>
        /// Owned by this context and released in Dispose.
        /// </summary>
        private readonly IServiceScope _serviceScope;

        private DocumentReferences _previousDocumentReferences;

        private bool _isDisposed;

        /// <summary>
        /// The first source that SystemValue checks. It may be null, in which case that source is
        /// skipped.
        /// </summary>
        internal ExtendedParameters SystemParameters { get; set; }

        public ILogger Logger { get; }

        public string ConnectionId { get; }

        public bool RunningAsService { get; }

        public bool RoutingMode { get; }

        public DialogFilter AcceptableDialogs { get; }

        public ConnectorContext(
            IConnectorAdapter connector,
            AppContext app_context,
            ConnectorPlaceholderReplacer placeholder_replacer,
            ConnectorUIContext ui_context,
            ConnectionId connection_id,
            IOAuth2AuthenticationHandlerFactory authentication_handler_factory,
            ILogger logger)
        {
            // Only app_context is null-checked. ui_context and connector are dereferenced
            // directly, so null there throws NullReferenceException.
            _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
            _ownerWindow = ui_context.OwnerWindow;
            _userErrorMessages = new List<string>();
            _authenticationHandlerFactory = authentication_handler_factory;
            _placeholderReplacer = placeholder_replacer;
            _logger = logger;

            Logger = connector.GetLogger();
            ConnectionId = connection_id?.Id;
            RunningAsService = ApplicationInstance.RunningAsServiceOrConsole;
            RoutingMode = ui_context.HeadlessMode;
            // Service or console runs, and headless mode, allow no dialogs whatever the UI context
            // asks for.
            if (RunningAsService || ui_context.HeadlessMode)
            {
                AcceptableDialogs = DialogFilter.None;
            }
            else
            {
                AcceptableDialogs = ui_context.DialogFilter;
            }

            // True only when the Dialog flag survived the filter above. For example, a service run
            // yields None, so this is false.
            bool single_step_mode = (AcceptableDialogs & DialogFilter.Dialog) != 0;

            _progressItems = new ProgressItems(ui_context.ItemProgressFactory, single_step_mode, logger);
            // The scope must exist before the accessors can be set. GetRequiredService throws if
            // either accessor is not registered in the connector's provider.
            _serviceScope = connector.ServiceProvider.CreateScope();

            _serviceScope.ServiceProvider.GetRequiredService<ConnectorContextAccessor>().Context = this;
            _serviceScope.ServiceProvider.GetRequiredService<OAuth2AuthenticationHandlerFactoryAccessor>().Instance = authentication_handler_factory;
        }

        public void AddSingleton<TService>(TService instance)
        {
            _services.Add(new ServiceDescriptor(typeof(TService), instance));
        }

        /// <summary>
        /// Matches on the exact registered type only. An instance added as
        /// AddSingleton&lt;Derived&gt; does not satisfy GetService&lt;Base&gt;, and the call falls
        /// back to the scope, which throws when nothing is registered there.
        /// </summary>
        public T GetService<T>()
        {
            Type service_to_search = typeof(T);

            foreach (var service in _services)
            {
                if (service_to_search == service.ServiceType)
                {
                    return (T)service.ImplementationInstance;
                }
            }

            return _serviceScope.ServiceProvider.GetRequiredService<T>();
        }

        public void LogUserErrorMessage(string error_message, params object[] args)
        {
            // Formats only when arguments are given, so a message containing braces but no
            // arguments is stored unchanged.
            if (args != null && args.Length > 0)
            {
                error_message = string.Format(error_message, args);
            }

            _userErrorMessages.Add(error_message);

            // The message is recorded whether or not a box is shown. The box appears only when the
            // MessageBox flag is allowed.
            if ((AcceptableDialogs & DialogFilter.MessageBox) != 0)
            {
                MessageBox.Show(error_message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Joins pending messages with newlines, or returns alternative_message when there are
        /// none. By default the list is then cleared, so the next call starts empty.
        /// </summary>
        internal string GetUserErrorMessage(string alternative_message, bool clear_messages = true)
        {
            string message;

            if (_userErrorMessages.Count > 0)
            {
                message = string.Join(System.Environment.NewLine, _userErrorMessages);
            }
            else
            {
                message = alternative_message;
            }

            if (clear_messages)
            {
                _userErrorMessages.Clear();
            }

            return message;
        }

        /// <summary>
        /// As GetUserErrorMessage; with show_system_errors the system message is given too, after any pending user
        /// messages, rather than only when there are none.
        /// </summary>
        internal string GetUserErrorMessage(string alternative_message, bool show_system_errors, bool clear_messages = true)
        {
            // Captured before the inner call because that call may clear the list. With messages
            // ["A"], alternative "B" and show_system_errors true, the result is "A", a newline,
            // then "B". With no messages, the result is just "B".
            var had_user_messages = _userErrorMessages.Count > 0;
            var message = GetUserErrorMessage(alternative_message, clear_messages);
            return show_system_errors && had_user_messages && !string.IsNullOrEmpty(alternative_message)
                ? message + System.Environment.NewLine + alternative_message
                : message;
        }

        /// <summary>
        /// Adds the messages without showing a message box, unlike LogUserErrorMessage.
        /// </summary>
        void IAppendUserErrorMessages.AppendAll(IReadOnlyList<string> user_error_messages)
        {
            _userErrorMessages.AddRange(user_error_messages);
        }

        public nint OwnerWindowHandle
        {
            get
            {
                // Returns zero when the owner value is not an IWin32Window, which includes null.
                if (_ownerWindow.Value is not IWin32Window owner_window)
                {
                    return IntPtr.Zero;
                }

                return owner_window.Handle;
            }
        }

        public IProgressItems ProgressItems => _progressItems;

        public IDocumentReferenceCollection PreviousDocumentReferences
        {
            get
            {
                if (_previousDocumentReferences == null)
                {
                    // Initialise to empty
                    _previousDocumentReferences = new DocumentReferences();
                }

                return _previousDocumentReferences;
            }
            set
            {
                // The cast means any IDocumentReferenceCollection that is not a DocumentReferences
                // throws InvalidCastException. Assigning null makes the next get create a new
                // empty collection.
                _previousDocumentReferences = (DocumentReferences)value;
            }
        }

#pragma warning disable IDE0060 // Remove unused parameter
        public string ReplacePlaceholders(string input_text, ReplacePlaceholderOptions options = null, Func<string, string> value_mutate = null)
#pragma warning restore IDE0060 // Remove unused parameter
        {
            return _placeholderReplacer.ReplacePlaceholders(input_text, options, value_mutate);
        }

        public ISettings Settings => throw new NotImplementedException();

#pragma warning disable CA1716 // Identifiers should not match keywords
#pragma warning disable CA1002 // Do not expose generic lists
        public ActionResult SystemValue(string value_name, ref string system_value)
#pragma warning restore CA1002 // Do not expose generic lists
#pragma warning restore CA1716 // Identifiers should not match keywords
        {
            // Precedence is system parameters, then user values, then SMTP values.
            // Convert.ToString turns a null Value into "" through the null-coalescing fallback.
            if (SystemParameters != null && SystemParameters.Contains(value_name))
            {
                system_value = Convert.ToString(SystemParameters[value_name].Value) ?? string.Empty;
                return ActionResult.UserAccepted;
            }

            // The ref argument is passed as out, so each lookup overwrites system_value even when
            // it fails.
            if (UserSystemValues.TryGetValue(_appContext, value_name, out system_value))
            {
                return ActionResult.UserAccepted;
            }

            if (SmtpSystemValues.TryGetValue(_appContext, value_name, out system_value))
            {
                return ActionResult.UserAccepted;
            }

            // Reached only when none of the three sources has the name. The caller gets Error.
            _logger.LogWarning("System parameter '{ParameterName}' does not exist", value_name);

            return ActionResult.Error;
        }

        public ActionResult SystemValueEx(IExtendedParameters parameters_in, IExtendedParameters values_out)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            // The flag is set only after all three disposals succeed. If one of them throws, the
            // exception is logged rather than rethrown, and a later Dispose call repeats the whole
            // sequence.
            try
            {
                if (!_isDisposed)
                {
                    _progressItems.Dispose();
                    (_authenticationHandlerFactory as IDisposable)?.Dispose();
                    _serviceScope.Dispose();

                    _isDisposed = true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private record ServiceDescriptor(Type ServiceType, object ImplementationInstance);
    }

    /// <summary>
    /// Filled in by the ConnectorContext constructor with the context that owns the scope.
    /// </summary>
    internal sealed class ConnectorContextAccessor : IContextAccessor
    {
        public IContext Context { get; set; }
    }
}
