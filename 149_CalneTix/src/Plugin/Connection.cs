/*
 * Acts as the host's connection object. It declares two user parameters, a Pathway database name
 * and a Yes/No Gencon choice. Initialise builds the logger, the settings and the KFI and upload
 * handlers, and Connect turns the chosen values into ConnectionOptions. The handlers are built
 * with this object and read its logger, settings and options. Initialise has to run before
 * Connect, which logs through PluginLogger, and before the handler properties are read, since
 * those are null until then. Import and output handlers are always null.
 */
using System;
using System.Linq;
using PriraTor.Interfaces;
using PriraTor.PluginUtils.Common;
using PriraTor.PluginUtils.Core;
using CalneTix.Pathway;

namespace CalneTix.Plugin
{
    /// <summary>
    /// The plug-in's entry class (the host finds it by IConnection). It holds the logger and settings
    /// the KFI browse, upload and forms share, and the Pathway connection options read in Connect.
    /// </summary>
    public class Connection : IConnection
    {
        internal const string DATABASE_NAME_PARAM_ID = "DatabaseName";
        internal const string USE_GENCON_DRIVER_PARAM_ID = "UseGenconDriver";
        /// <summary>
        /// These are the two choices offered for the Gencon parameter; Connect treats only the
        /// exact text "Yes" as on.
        /// </summary>
        private const string CHECKBOX_CHECKED = "Yes";
        private const string CHECKBOX_UNCHECKED = "No";

        private readonly UserConfigurableParameter[] _connectionParams;
        private IKFI? _kfiHandler;
        private IUpload? _uploadHandler;

        public Connection()
        {
            var helper = new Helper();
            var yes_no = new[] { CHECKBOX_CHECKED, CHECKBOX_UNCHECKED };
            _connectionParams = new[]
            {
                helper.CreateParameter(DATABASE_NAME_PARAM_ID, "Pathway Database", ParameterType.Text, "",
                    "Name of the Pathway database to connect to", true),
                helper.CreateLookupParameter(USE_GENCON_DRIVER_PARAM_ID, "Use Gencon Driver", ParameterType.Lookup,
                    CHECKBOX_UNCHECKED, "Create customer service requests through the Gencon driver", ref yes_no, false)
            };
        }

        internal PluginLogger PluginLogger { get; private set; } = null!;
        internal PluginSettings PluginSettings { get; private set; } = null!;

        /// <summary>Set by Connect from the connection parameters; read when a Pathway session is opened.</summary>
        internal ConnectionOptions ConnectionOptions { get; private set; } = null!;

        public bool Initialise(ref ISystemSettings system_settings, ref ILogging plugin_log)
        {
            PluginLogger = new PluginLogger(plugin_log);
            PluginSettings = new PluginSettings(system_settings, PluginLogger);
            _kfiHandler = new KfiBrowse(this);
            _uploadHandler = new Upload(this);
            return true;
        }

        public bool Connect(ref UserConfigurableParameter[] connection_parameters)
        {
            // The Pathway session itself is opened per browse and per upload (PathwayConnector.CreateSession),
            // which also refuses an empty database name.
            string database_name = GetValue(connection_parameters, DATABASE_NAME_PARAM_ID);
            // Each Connect builds a fresh options object. An empty value leaves the database name
            // empty, and any value other than "Yes" turns the Gencon driver off.
            ConnectionOptions = new ConnectionOptions
            {
                DatabaseName = database_name,
                UsingGenconDriver = GetValue(connection_parameters, USE_GENCON_DRIVER_PARAM_ID) == CHECKBOX_CHECKED
            };
            PluginLogger.LogInfoNormal("Connect(): database '{0}', Gencon driver {1}", database_name, ConnectionOptions.UsingGenconDriver);
            return true;
        }

        /// <summary>
        /// No session is kept open between calls, so there is nothing to close here.
        /// </summary>
        public void Disconnect(bool full_disconnect)
        {
        }

        public int RecentDocumentProperty(int property_id, ref string value_out)
        {
            // Supplies no recent-document property: it returns 0 and leaves value_out as it was.
            return 0;
        }

        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] connection_parameters, ref string value_out)
        {
            // Returns 2 for every parameter id, without changing value_out or the parameters.
            return 2;
        }

        public UserConfigurableParameter[] ConnectionParameters => _connectionParams;

        public IImport ImportHandler => null!;

        public IOutput OutputHandler => null!;

        public IKFI KFIHandler => _kfiHandler!;

        public IUpload UploadHandler => _uploadHandler!;

        private static string GetValue(UserConfigurableParameter[] parameters, string parameter_id)
        {
            // A null parameter array, or a null value on the matched parameter, gives an empty
            // string.
            return parameters?.FirstOrDefault(parameter => parameter.ID == parameter_id).Value ?? "";
        }
    }
}
