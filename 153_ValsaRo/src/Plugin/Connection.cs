using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Interfaces;
using ValsaRo.Library;
using ValsaRo.Library.Enums;
using ValsaRo.PriratorPluginUtils;
using ValsaRo.Forms;
using System.Linq;
using ValsaRo.Properties;

namespace ValsaRo.Plugin
{
    public class Connection: IConnection
    {
        #region Instance variables

        PriraTor.Interfaces.UserConfigurableParameter[] _connectionParams;

        BcSession? _session;

        PriraTor.Interfaces.IKFI? _kfiHandler;
        PriraTor.Interfaces.IUpload? _uploadHandler;
        
        #endregion

        #region Static variables

        private static PluginSettings? _pluginSettings;
        private static PluginLogger? _pluginLogger;

        #endregion

        #region Static properties

        internal static PluginLogger Logger => _pluginLogger!;
        internal static PluginSettings Settings => _pluginSettings!;

        #endregion

        #region Instance properties

        public BcSession? Session => _session;

        #endregion

        #region Constructor / destructor

        /// <summary>
        /// Exposes a single custom parameter, the connection profile id, with an empty default. Its
        /// value is set through EditCustomParameter and read in Connect.
        /// </summary>
        public Connection()
        {
            var helper = new PriraTor.Interfaces.Helper();
            var list = new List<UserConfigurableParameter>();

            list.Add(helper.CreateParameter(
                EnumUtil.FieldId(ConnectionParam.ConnectionProfileId),
                EnumUtil.FieldLabel(ConnectionParam.ConnectionProfileId),
                PriraTor.Interfaces.ParameterType.Custom,
                "",
                EnumUtil.FieldDescription(ConnectionParam.ConnectionProfileId),
                false
            ));

            _connectionParams = list.ToArray();
        }
        #endregion

        #region IConnection methods

        /// <summary>
        /// Called when PriraTor starts.  Use this to store system settings and initialise any external DLLs, 
        /// or run queries against external systems. Always check to see if required settings are 
        /// enabled or not at the time when connection parameters are edited.
        /// </summary>
        /// <param name="system_settings">Values of the system settings.  This interface
        /// passed in here allows these values to be read and updated if necessary</param>
        /// <param name="plugin_log">Interface for working with the application log</param>
        /// <returns>TRUE for successful completion or false if the connection profile should not be saved</returns>
        public bool Initialise(ref ISystemSettings system_settings, ref ILogging plugin_log)
        {
            // Logger and Settings are static, so the most recent Initialise call sets them for
            // every Connection instance. Logger and Settings must not be read before this runs.
            _pluginLogger = new PluginLogger(plugin_log);
            _pluginSettings = new PluginSettings(system_settings, _pluginLogger);
            // The KFI and upload handlers take this connection, and KFIHandler and UploadHandler
            // return null until Initialise has run.
            _kfiHandler = new Kfi(this);
            _uploadHandler = new Upload(this);
            
            // Runs a trivial script once at start-up, before any real script is executed; its
            // result is discarded.
            ScriptEngine.ExecuteScript<bool>("return true;", new string[1], typeof(string[]), true);


            return true;
        }

        ///<summary>
        /// Called immediately after Connection.Initialise, connect to DB in this method.
        /// </summary>
        /// <param name="connection_parameters">The current set of connection parameters, these
        /// will have values of any custom connection parameters, replaced with their current value passed in. 
        /// This method should save the needed parameters for the next call to UploadKFI in its own settings, 
        /// so it can be modified with user updates in the ConnectParamSetup method.
        /// </param>
        /// <returns>TRUE on successful connection, FALSE if upload should not proceed</returns>
        public bool Connect(ref UserConfigurableParameter[] connection_parameters)
        {
            var conn_profile_id = connection_parameters.GetParameterValue(EnumUtil.FieldId(ConnectionParam.ConnectionProfileId));
            // Placeholders of the form <<F...>> are swapped for field values; <<IF or <<IX forms
            // use upload values, but only when they also end with >>. Any other text is used as a
            // literal profile id.
            if (conn_profile_id.StartsWith("<<F") && conn_profile_id.EndsWith(">>"))
            {
                conn_profile_id = Settings.ReplaceFieldPlaceholders(conn_profile_id);
            }
            else if (conn_profile_id.StartsWith("<<IF") || conn_profile_id.StartsWith("<<IX"))
            {
                if (conn_profile_id.EndsWith(">>"))
                {
                    conn_profile_id = Settings.ReplaceUploadPlaceholders(conn_profile_id);
                }
            }
            Logger.LogInfoDetail("Selecting connection profile with id '" + conn_profile_id + "'");
            // Null when no stored profile has this id; that case fails the connect only if a new
            // session must be created.
            var conn_profile = BcPluginFunctions.GetBcConnectionProfiles().FirstOrDefault(profile => profile.Id == conn_profile_id);

            Logger.LogInfoDetail("Connect(): Checking for existing session");
            if (_session != null && !_session.IsDisposed) {
                Logger.LogInfoDetail("Connect(): Session exists - Checking validity");
                // Reuse requires both the same profile id and a session the profile still accepts.
                // A null profile is passed through here, so a missing profile is only reported
                // once the session has been dropped.
                if (_session.ConnectionProfile.Id == conn_profile_id && _session.IsSessionValid(conn_profile)) {
                    // A reused session lives at most one hour from its timestamp; older ones are
                    // disposed and rebuilt below instead of being returned.
                    if (_session.SessionTimestamp < DateTime.Now.AddHours(-1)) {
                        Logger.LogInfoDetail("Connect(): Session has expired. SessionTimestamp: {0}", _session.SessionTimestamp);
                        _session.Dispose();
                        _session = null;
                    } else {
                        Logger.LogInfoDetail("Connect(): Session is valid - using existing session");
                        return true;
                    }
                } else {
                    Logger.LogInfoDetail("Connect(): Connection profile has changed or session invalid. Disposing existing session");
                    _session.Dispose();
                    _session = null;
                }
            }
            // Reached after any of the disposal branches above, or when no session existed. The
            // new session is created only from a profile that was found.
            if (_session == null || _session.IsDisposed) {
                if (conn_profile == null)
                {
                    Logger.LogUserErrorMessage("Connect(): No LanlaRio Connection profiles stored with the specified ID: {0}", conn_profile_id);
                    return false;
                }
                // A failing session constructor is logged and shown to the user, and Connect
                // returns false; _session is then left null.
                try
                {
                    Logger.LogInfoDetail("Connect(): Creating new LanlaRio Session");
                    _session = new BcSession(conn_profile);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    Logger.LogUserErrorMessage(ex.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Called when PriraTor shuts down.  You may use this to store PriraTor configuration settings
        /// </summary>
        /// <param name="full_disconnect">True if the DLL should be fully disconnecting, false if Disconnect is 
        /// being called from a Dispose methods and the DLL will be reconnecting.  Required only if the connection
        /// object has been marked with Transitory = true.</param>
        public void Disconnect(bool full_disconnect)
        {
            // A partial disconnect keeps the session so a later Connect can reuse it; only a full
            // disconnect disposes it.
            if (!full_disconnect) return;
            if (_session != null) {
                _session.Dispose();
                _session = null;
            }
        }

        /// <summary>
        /// Retrieve the value code of the last Document ID used for this vendor if settings are enabled and 
        /// the system has kept track, or the last code used to Index for a given Vendor
        /// </summary>
        /// <param name="property_id">Property to retrieve 1= index, 2 = batch class, 3= Doc type</param>
        /// <param name="value_out">Value retrieved</param>
        /// <returns>1 if property id is known, 0 if error or unknown property</returns>
        public int RecentDocumentProperty(int property_id, ref string value_out)
        {
            // Always 0, so every property id is treated as unknown.
            return 0;
        }

        /// <summary>
        /// Called when a user interaction needs to be handled external to the DLL, such as
        /// displaying a dialog
        /// </summary>
        /// <param name="parameter_id">ID of the parameter for the DLL to update if the user
        /// makes changes</param>
        /// <param name="connection_parameters">Current connection parameters to show in the control</param>
        /// <param name="value_out">Updated value to replacce the selected parameter</param>
        /// <returns>
        /// 1 if values changed and should be updated, 
        /// 2 if form was cancelled and no changes should be applied, or
        /// 3 if a server side script should be refreshed.  The DLL should use a third return
        /// value when the next call to one of the setup functions e.g. response code of 3 should
        /// be returned for QA section when the QA script is changed.
        /// </returns>
        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] connection_parameters, ref string value_out)
        {
            try
            {
                // Only the connection-profile parameter opens a dialog. Other ids fall through and
                // still return 1 with value_out unchanged.
                if (parameter_id == EnumUtil.FieldId(ConnectionParam.ConnectionProfileId)) {
                    var cps = BcPluginFunctions.GetBcConnectionProfiles();
                    var profile_id = connection_parameters.GetParameterValue(parameter_id);
                    using (var frm = new ConnectionProfileForm(cps, profile_id)) {
                        // Profiles are saved and the selection returned only on OK. A cancelled
                        // dialog still returns 1 with value_out unchanged.
                        if (frm.ShowDialog() == DialogResult.OK) {
                            BcPluginFunctions.SaveBcConnectionProfiles(frm.ConnectionProfiles);
                            value_out = frm.SelectedProfile;
                        }
                    }                    
                }

                // Any exception while loading, editing or saving profiles is logged and gives 0.
                return 1;
            }
            catch (Exception eX)
            {
                Logger.LogException(eX);
                return 0;
            }
        }

        public UserConfigurableParameter[] ConnectionParameters {
            get { return _connectionParams; }
        }

        /// <summary>
        /// No import or output handler is provided; these always return null.
        /// </summary>
        public IImport ImportHandler {
            get { return null!; }
        }

        public IKFI KFIHandler {
            get { return _kfiHandler!; }
        }

        public IOutput OutputHandler {
            get { return null!; }
        }

        public IUpload UploadHandler {
            get { return _uploadHandler!; }
        }
  
        #endregion
        
    }
}
