/*
 * Wraps a Pathway Application COM object taken from a Sessions object and runs the plugin's
 * operations against it. CreateSession reuses an open session whose database name matches,
 * ignoring case, or otherwise adds a new session. Most Application calls return a result id, and
 * GetApplicationResult polls GetResult with a fixed sleep and no timeout until the value is ready.
 * The driver flag set at creation decides which create-request command runs. Dispose only drops
 * the Application reference, after which IsConnected is false and the show and hide methods do
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

// The "Sessions" COM object, the root of the API object hierarchy, is
// instantiated via the ProgID passed to the Sessions class constructor.
// If this class is not in the Windows registry then Pathway will not be
// listed (or communicated with).
// The simplest way to search for it is via a command prompt:
//     reg query hkey_classes_root /s /f "Pathway.Sessions"
namespace CalneTix.Pathway
{
    // Ignore Spelling: resize tpk

    // Represents an active connection Pathway.
    internal class PathwayConnector : IDisposable
    {
        #region Windows DLL Imports

        /// <summary>
        /// Used by ShowApplication to bring the Pathway window forward after it is maximised.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool BringWindowToTop(IntPtr hWnd);

        #endregion Windows DLL Imports

        #region Fields

        private Application _application;
        /// <summary>
        /// Fixed at construction and read only when choosing the create-request command.
        /// </summary>
        private readonly bool _usingGenconDriver;
        private bool _isDisposed;
        private PriraTor.PluginUtils.Common.PluginLogger _pluginLogger;

        #endregion Fields

        #region Constructor

        // Create via Connect only.
        internal PathwayConnector(Application application, bool using_gencon_driver, PriraTor.PluginUtils.Common.PluginLogger logger)
        {
            _application = application;
            _usingGenconDriver = using_gencon_driver;
            _pluginLogger = logger;
        }

        #endregion Constructor

        #region Static Factory Methods

        internal static PathwayConnector CreateSession(ConnectionOptions options, PriraTor.PluginUtils.Common.PluginLogger logger)
        {
            return PathwayConnector.CreateSession(options.DatabaseName, options.UsingGenconDriver, logger);
        }

        #endregion Static Factory Methods

        #region Connect Helper Methods

        /// <summary>
        /// Create a "Sessions" object and either look for an existing 
        /// "Application" object against the given database or a create a
        /// new one if necessary.
        /// </summary>
        private static PathwayConnector CreateSession(string database_name, bool using_gencon_driver, PriraTor.PluginUtils.Common.PluginLogger plugin_logger)
        {
            plugin_logger.LogInfoNormal("Creating Sessions object");
            Sessions sessions = new Sessions();
            try
            {
                // Only an empty string is rejected here, and since the check runs inside try, the
                // finally block still runs.
                if (database_name == "")
                    throw new ArgumentException("Pathway database name is mandatory");

                Application application = null;

                bool found_session = false;

                // Look for pre-existing sessions for the desired database.
                if (sessions.Count > 0)
                {
                    plugin_logger.LogInfoNormal($"Looking for existing session for database '{database_name}'");
                    // Session items are 1-based, so the loop runs from 1 to Count inclusive and
                    // stops at the first match. For example, with sessions "TEST" and "PROD" and a
                    // requested name of "prod", session 2 matches.
                    for (int i = 1; i <= sessions.Count && !found_session; ++i)
                    {
                        application = sessions.Item(i);
                        // Each database name arrives as a result id and is resolved by polling
                        // every 200 ms, so checking many sessions adds up.
                        int application_result_id = application.GetDatabaseName();
                        string this_database_name = GetApplicationResult(application, ref application_result_id, 200);
                        plugin_logger.LogInfoNormal($"Session {i} database name is {this_database_name}");
                        found_session = string.Compare(this_database_name, database_name, true) == 0;
                        if (found_session)
                            plugin_logger.LogInfoNormal($"Found session");
                    }
                }

                if (!found_session)
                {
                    // No pre-existing sessions so create one.
                    plugin_logger.LogInfoNormal($"Creating new session for database '{database_name}'");
                    // Adds a session against the existing database and then turns the returned
                    // session id into an Application wrapper.
                    string session_id = sessions.Add(database_name);
                    application = sessions.ItemFromSessionID(session_id);
                    found_session = (application != null);
                }

                if (!found_session)
                    throw new Exception($"Unable to communicate with Pathway ({database_name}).");

                return new PathwayConnector(application, using_gencon_driver, plugin_logger);
            }
            finally
            {
                sessions = null;
            }
        }

        internal void HideApplication()
        {
            if (_application != null)
                _application.Minimise();
        }

        internal void ShowApplication()
        {
            if (_application != null)
            {
                _application.Maximise();
                int window_handle = _application.GetWindowHandle();
                // The window handle comes back as text and is parsed with int.Parse, which throws
                // FormatException on a non-numeric result.
                int ptr = int.Parse(GetApplicationResult(ref window_handle, 100));
                _pluginLogger.LogInfoNormal($"Setting foreground window = {ptr}");
                SetForegroundWindow(new IntPtr(ptr));
            }
        }

        internal bool CreateLink(string module_code, string role_type_code, string role_type_number)
        {
            // The link is created and then immediately deleted with the same module and role
            // codes, each awaited with 500 ms polling. Both results are only logged, and the
            // method returns true regardless of them.
            int result_id = _application.CreateLink(module_code, role_type_code, role_type_number, "", "", 1);
            _pluginLogger.LogInfoNormal($"CreateLink result = {GetApplicationResult(ref result_id, 500)}");
            result_id = _application.DeleteLink(module_code, role_type_code, role_type_number, "", "");
            _pluginLogger.LogInfoNormal($"DeleteLink result = {GetApplicationResult(ref result_id, 500)}");
            return true;
        }

        internal bool IsConnected => (_application != null);

        private static string GetApplicationResult(Application application, ref int result_id, int sleep_milliseconds)
        {
            string result = string.Empty;
            // A return of 0 means the result is not ready yet. Any other return ends the loop and
            // hands back whatever GetResult wrote to result.
            while (application.GetResult(ref result_id, out result) == 0)
                System.Threading.Thread.Sleep(sleep_milliseconds);
            return result;
        }

        internal string GetApplicationResult(ref int result_id, int sleep_milliseconds)
        {
            return GetApplicationResult(_application, ref result_id, sleep_milliseconds);
        }

        #endregion Connect Helper Methods

        public CustomerServiceRequestReference CreateCustomerServiceRequestInteractive()
        {
            ICreateCustomerServiceRequestCommand command;
            // The flag chosen at connection picks the command. Both commands return null on
            // failure, and that null is passed straight to the caller.
            if (_usingGenconDriver) 
                command = new GenconCreateCustomerServiceRequestCommand(this, _pluginLogger);
            else 
                command = new TrimcoCreateCustomerServiceRequestCommand(this, _pluginLogger);

            return command.Create();
        }
        

        #region Properties

        internal Application Application => _application;

        #endregion Properties

        #region IDisposable

        /// <summary>
        /// Calling Dispose again does nothing. It only drops the reference and does not release the
        /// COM object explicitly.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                _application = null;
                _isDisposed = true;
            }
        }

        #endregion IDisposable
    }
}
