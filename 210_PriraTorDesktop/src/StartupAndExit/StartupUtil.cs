/*
 * Runs the desktop start-up as one ordered sequence of gates, each of which can end start-up by
 * returning false. Most failing gates first raise a warning through the notifier. The sequence
 * closes other instances, validates and locks the common data folder, and recovers or seeds
 * PriraTor.cfg. It then loads licensing, handles service dual routing, takes the instance mutexes,
 * and loads, validates and possibly re-saves the application settings. All stages read and change
 * the shared AppContext, and a local read-only flag follows the folder lock to decide whether
 * settings may be written. The order matters: the lock comes before temp clearing and file
 * seeding, the config before licensing, and licensing before mutexes and settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using PriraTor.AuthorityServer;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Lookups.Layouts;
using PriraTor.Configuration.Validation;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Auditing;
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis.Text;
using PriraTor.Core.Logging;
using PriraTor.Core.Settings;
using PriraTor.Core.StartupAndExit;
using PriraTor.Core.Tools;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Integrations.Connectors.UI;
using PriraTor.IO;
using PriraTor.Settings;
using PriraTor.Settings.Serialisers.IniSerialisers;
using PriraTor.Windows;
using PriraTor.Xml;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;


namespace PriraTor.Desktop.StartupAndExit
{
   /// <summary>
   /// Has only static members, so every value passed between stages lives in the AppContext
   /// argument or in locals of Initialise.
   /// </summary>
   internal class StartupUtil
   {
      #region Constructor

      /// <summary>
      /// Returns true only when every stage passes, and false on any refusal or thrown exception.
      /// Mutexes acquired during the run are added to the caller's mutexes collection. instance and
      /// exe_name are used only for loading the licence. service_options is read without a null
      /// check only in Service mode; elsewhere it is reached through a null-conditional.
      /// </summary>
      internal static bool Initialise(int instance, MutexCollection mutexes, AppContext app_context, string exe_name, IServiceStartupOptions service_options, IServiceProvider service_provider,
         IMemoryServices memory_services, IEventNotifier event_notifier, ILogger logger)
      {
         // Any exception from any stage, including the File.Copy and File.Delete calls below,
         // reaches the single catch at the end. There it is logged and becomes a false result.
         try
         {
            // When CloseOtherInstances is set, start-up continues only if closing the other
            // instances succeeds.
            if (app_context.Startup.CloseOtherInstances && !WindowsProcessUIUtil.CloseOtherPriraTorInstances(logger))
            {
               event_notifier.NotifyWarning(
                  new NotificationEvent("Failed to close other PriraTor Instances - unable to continue", ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
               return false;
            }
            // Designer and Workstation always start read-only, and Service, Credit and
            // CreditAndPrint start writable. A service or credit run becomes read-only if it fails
            // to hold the folder lock, and a dual-routed service becomes writable again. For
            // example, Designer gives true and keeps it for the whole run.
            bool readonly_config = app_context.Startup.Mode == ExecutionMode.Designer || app_context.Startup.Mode == ExecutionMode.Workstation;

            #region Initialise logging to screen early before debugging

            // Screen output is only for interactive sessions. A process with a console gets the
            // Console logger, and otherwise the Screen window logger is enabled.
            if (app_context.Startup.DebugToScreen && System.Environment.UserInteractive)
            {
               if (app_context.HasConsole)
               {
                  OILogController.SetLoggerEnabled("Console", true);
               }
               else
               {
                  OILogController.SetLoggerEnabled("Screen", true);
               }
            }

            #endregion

            #region Enable logging to common data before debugging (Validate Folder)

            // Failure here stops start-up before any lock, temp clearing or file seeding touches
            // the folder.
            if (!StartupCommon.ValidateCommonDataFolder(app_context.CommonDataFolder, readonly_config, event_notifier, logger))
            {
               return false;
            }

            #endregion

            #region Acquire a common data lock for service/credit import.

            // Only service and credit runs try to take the common data lock here. Designer and
            // Workstation skip this block.
            if (app_context.Startup.Mode == ExecutionMode.Service || app_context.Startup.Mode == ExecutionMode.Credit || app_context.Startup.Mode == ExecutionMode.CreditAndPrint)
            {
               // Service waits longer for the lock: 40 retries, against 10 for Credit or
               // CreditAndPrint.
               int retries = app_context.Startup.Mode == ExecutionMode.Service ? 40 : 10;
               // A false result stops credit modes at once. A service keeps going and is checked
               // again in the dual-routing section, where it may drop the lock requirement.
               bool already_locked = StartupCommon.AttemptToLockCommonDataWithRetries(app_context, retries, logger);

               // Both branches below return false, so an unlocked credit run always stops. The
               // mutex query only chooses which message the user sees.
               if ((app_context.Startup.Mode == ExecutionMode.Credit || app_context.Startup.Mode == ExecutionMode.CreditAndPrint) && !already_locked)
               {
                  //Just a second check to see if there is a valid workstation process running in the system. there shouldn't be but we know of some bugs and want to 
                  //ensure the best possible message to the user.
                  var client_mutex_factory = new PriraTorMutexFactory(app_context, ApplicationInstance.ApplicationInfo);
                  // The client mutex object is created only to learn its name for the existence
                  // query, and the using block disposes it again.
                  using (var client_mutex = client_mutex_factory.CreateClientMutex())
                  {
                     var query = new PriraTorMutexQuery(logger);
                     // If a client mutex with that name exists, the user is told the application
                     // is already running. Otherwise the current lock details are shown.
                     if (query.Exists(client_mutex.Name))
                     {
                        event_notifier.NotifyWarning(new NotificationEvent(
                           $"Unable to start {ApplicationInstance.ApplicationInfo.ApplicationName} (instance #{ApplicationInstance.ApplicationInfo.InstanceNumber}) as it is already running on this computer.",
                           ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
                     }
                     else
                     {
                        StartupCommon.ShowFailedLockWarning(app_context.Startup.CommonDataLock, app_context.CommonDataFolder, event_notifier);
                     }
                     return false;
                  }
               }
            }
            // Designer never takes the lock. It enables its desktop logs and clears the instance
            // temp folder, but it does not create application folders or apply config profiles.
            if (app_context.Startup.Mode == ExecutionMode.Designer)
            {
               var dle = new DesktopEnabledLogs(app_context.Startup);
               dle.Activate();
               try
               {
                  // clear out the temp folder for any temp images left over
                  StartupCommon.ClearInstanceTempFolder(app_context.Startup, logger);
               }
               catch (Exception ex)
               {
                  // Failing to clear the temp folder is fatal, and the exception message is
                  // included in the warning.
                  event_notifier.NotifyWarning(new NotificationEvent(
                     $"Unable to start {ApplicationInstance.ApplicationInfo.ApplicationName} due to a failure clearing the temp folder '{ApplicationInstance.TempFolder}'\nError is '{ex.Message}'",
                     ApplicationInstance.ApplicationInfo.ApplicationInstanceName));

                  return false;
               }
            }
            else if (app_context.Startup.Mode == ExecutionMode.Service || app_context.Startup.Mode == ExecutionMode.Credit || app_context.Startup.Mode == ExecutionMode.CreditAndPrint)
            {
               // if we haven't locked the folder then we won't attempt to clear temp and neither should be running in full mode anyway 
               if (app_context.Startup.CommonDataLock.Locked)
               {
                  // File logging is switched on here only for locked service or credit runs.
                  // Unlocked ones do not enable it at this point.
                  if (app_context.Startup.DebugToFile)
                  {
                     OILogController.SetLoggerEnabled("File", true);
                  }
                  try
                  {
                     // clear out the temp folder for any temp images left over
                     StartupCommon.ClearInstanceTempFolder(app_context.Startup, logger);
                  }
                  catch (Exception ex)
                  {
                     event_notifier.NotifyWarning(new NotificationEvent(
                        $"Unable to start {ApplicationInstance.ApplicationInfo.ApplicationName} due to a failure clearing the temp folder '{ApplicationInstance.TempFolder}'\nError is '{ex.Message}'",
                        ApplicationInstance.ApplicationInfo.ApplicationInstanceName));

                     return false;
                  }

                  // Application folders are created only after the temp folder is cleared, and
                  // only by the lock holder.
                  if (!StartupCommon.CreateApplicationFolders(app_context, event_notifier, logger))
                  {
                     return false;
                  }

                  // set config via URL/profile
                  if (!string.IsNullOrWhiteSpace(app_context.Startup.ConfigProfileServerUrl))
                  {
                     // Profiles are applied only when a profile server URL is set. The profile
                     // list is snapshotted into an array for the manager.
                     string[] profiles = app_context.Startup.ConfigProfiles.ToArray();
                     var profile_server = new AuthorityServerEndpointOptions(
                        app_context.Startup.ConfigProfileServerUrl,
                        app_context.Startup.ConfigProfileServerTenantId,
                        app_context.Startup.ConfigProfileServerApiKey);

                     // The manager works on the common data folder with the configured profile
                     // path and profile names, optionally adding the machine name.
                     var profile_manager = new ConfigProfileManager(app_context.CommonDataFolder, profile_server, app_context.Startup.ConfigProfilePath, app_context.Startup.AddMachineNameToProfiles, profiles,
                        logger);

                     // On success, the applied profiles are recorded on the startup settings. A
                     // false result leaves ConfigProfileSuccess untouched, and start-up carries
                     // on.
                     if (profile_manager.UpdateWorkstation())
                     {
                        app_context.Startup.ConfigProfileSuccess = true;
                        app_context.Startup.ConfigProfilesApplied = profile_manager.ProfilesApplied;
                     }
                  }
               }
               else
               {
                  //not locked so treat as readonly
                  readonly_config = true;
               }
            }

            #endregion

            #region Prepare the PriraTor Settings Folder (ValidateRootFolder)

            // The config path is built for every mode, because the recovery and load steps below
            // use it whether or not the lock is held.
            var config_file_path = PathUtil.Combine(app_context.CommonDataFolder, "PriraTor.cfg");

            // Seeding is done only by the lock holder, so a read-only process never creates files
            // in the shared folder.
            if (app_context.Startup.CommonDataLock.Locked)
            {
               #region Attempt to initialise additional files from a specified template folder

               //copy any additional files over if the template folder is specified and it exists, unless we already have an PriraTor.cfg
               if (!string.IsNullOrEmpty(app_context.Startup.SettingsTemplateFolder) && !File.Exists(config_file_path) && Directory.Exists(app_context.Startup.SettingsTemplateFolder))
               {
                  // If the copied template folder itself contains PriraTor.cfg, the Default.cfg
                  // step below finds the file and does nothing.
                  logger.LogWarning($"Creating initial settings from template folder '{app_context.Startup.SettingsTemplateFolder}'");
                  // The whole template folder is copied into the common data folder.
                  FileSystemUtil.CopyFolder(app_context.Startup.SettingsTemplateFolder, app_context.CommonDataFolder, logger);
               }

               #endregion

               #region Attempt to initialise PriraTor.cfg from a default template

               if (!File.Exists(config_file_path))
               {
                  // Default.cfg is looked for in the application's own folder, not in the common
                  // data folder.
                  string settings_template_file_path = PathUtil.Combine(ApplicationInstance.ApplicationFolders.ApplicationPath, "Default.cfg");

                  if (File.Exists(settings_template_file_path))
                  {
                     logger.LogInformation($"Initialising settings from default template '{settings_template_file_path}'");
                     // overwrite is false, so an PriraTor.cfg created between the exists check and
                     // this copy makes File.Copy throw. The outer catch then ends startup.
                     File.Copy(settings_template_file_path, config_file_path, false);
                  }
               }
               #endregion
            }

            #endregion

            #region Cache the settings from the config file

            //add the file path to the config file
            app_context.ConfigFile = new RobustIniConfig(logger);
            // ReadOnly is set before Load, so the config object knows from the start whether it
            // may write.
            app_context.ConfigFile.ReadOnly = readonly_config;

            // The transient save and backup paths come from the config path. Four cases follow. A
            // leftover save with PriraTor.cfg present keeps PriraTor.cfg. A leftover save without
            // PriraTor.cfg restores the backup, or stops if the backup is also missing. A backup
            // without a leftover save restores it only when PriraTor.cfg is missing.
            string transient_write_out_file_path = RobustIniConfig.TransientSavePath(config_file_path);
            string transient_write_backup_file_path = RobustIniConfig.TransientBackupPath(config_file_path);

            if (File.Exists(transient_write_out_file_path))
            {
               //it looks like we've been kill -9'd or crashed while writing out the config file the last time
               var fail_advice = $"It looks like {ApplicationInstance.ApplicationInfo.ApplicationName} was forced to shutdown which may have resulted in the loss of some settings.\n\nPartially saved config '{transient_write_out_file_path}' found.";

               // The existing PriraTor.cfg is taken as the last complete save, and the partial
               // file is only reported.
               if (File.Exists(config_file_path))
               {
                  event_notifier.NotifyWarning(new NotificationEvent($"{fail_advice}.\n\nUsing config previous save from '{config_file_path}'", ApplicationInstance.ApplicationInfo.ApplicationName));
               }
               else
               {
                  if (File.Exists(transient_write_backup_file_path))
                  {
                     event_notifier.NotifyWarning(new NotificationEvent($"{fail_advice}.\n\nRestoring config previous save from '{transient_write_backup_file_path}'", ApplicationInstance.ApplicationInfo.ApplicationName));
                     // Overwrite is true, but the target was just found missing. The restored file
                     // then goes through the normal load below.
                     File.Copy(transient_write_backup_file_path, config_file_path, true);
                     // The backup is removed after restoring, so the next start does not find a
                     // backup-without-config case again.
                     File.Delete(transient_write_backup_file_path);
                  }
                  else
                  {
                     event_notifier.NotifyWarning(new NotificationEvent($"{fail_advice}.\n\nUnable to restore config as backup '{transient_write_backup_file_path}' is missing. Application will now exit.", ApplicationInstance.ApplicationInfo.ApplicationName));
                     // With no config and no backup, nothing can be recovered, so start-up ends.
                     return false;
                  }
               }
            }
            else if (File.Exists(transient_write_backup_file_path) && !File.Exists(config_file_path))
            {
               // This is the case with no partial save, a backup present and PriraTor.cfg missing.
               var fail_advice = $"It looks like {ApplicationInstance.ApplicationInfo.ApplicationName} was forced to shutdown which may have resulted in the loss of some settings.\n\nBackup config '{transient_write_backup_file_path}' found and config '{config_file_path}' was not found.";
               event_notifier.NotifyWarning(new NotificationEvent($"{fail_advice}.\n\nRestoring config previous save from '{transient_write_backup_file_path}'", ApplicationInstance.ApplicationInfo.ApplicationName));
               File.Copy(transient_write_backup_file_path, config_file_path, true);
               File.Delete(transient_write_backup_file_path);
            }
            // A zero-length PriraTor.cfg is treated like a missing one. For example, a 0-byte file
            // takes the "new config" branch with CreatedConfig set to true.
            if (File.Exists(config_file_path) && FileSystemUtil.SafeGetFileSize(config_file_path, logger) > 0)
            {
               logger.LogInformation("Caching settings");
               // CreatedConfig later decides whether the settings backup runs and whether a first
               // save is forced.
               app_context.Startup.CreatedConfig = false;
               app_context.ConfigFile.Load(config_file_path);
            }
            else
            {
               logger.LogInformation("Initialising new config file");
               // A new config only gets its path here. The file is written later, through
               // SerialiseAndSaveAppSettings, and only when the run is writable.
               app_context.ConfigFile.FilePath = config_file_path;
               app_context.Startup.CreatedConfig = true;
            }

            // This runs after loading, because the debug window position is read from the loaded
            // config.
            SetScreenLoggerWindowPosition(app_context.ConfigFile, logger);

            #endregion

            #region Acquire licensing

            logger.LogInformation("Checking server settings");
            // Licence server, authority server and dual-routing settings are all read through this
            // reader over the loaded config.
            var read = new ApplicationConfigurationSimplifiedReader(app_context.ConfigFile);

            // The licence server endpoint must be set first, because the concurrent check on the
            // next statement tests whether it is configured.
            app_context.ConcurrentLicense.TrySetLicenseServerUri(read.ReadLicenseServerUrl(),
               read.ReadLicenseServerTenantId(),
               read.ReadLicenseServerApiKey());

            // Server licensing needs both the config flag and a configured endpoint. Otherwise the
            // local PriraTor.lic file in the common data folder is used as the sign-in token.
            bool concurrent = read.ReadLicensingUsingServer() && app_context.ConcurrentLicense.ServerEndpoint.IsConfigured();

            string clientSignInToken = string.Empty;
            string user = string.Empty;
            string secret = string.Empty;
            PriraTor.Core.AuthorityServer.ConcurrentLicense.AcquireConcurrentLicenseResult concurrent_license_result = null;

            if (concurrent)
            {
               // Acquire may fill in user through the ref argument, and the result's Value becomes
               // the secret. A null Value becomes an empty string.
               concurrent_license_result = app_context.ConcurrentLicense.Acquire(ref user);
               secret = concurrent_license_result.Value ?? string.Empty;
               if (string.IsNullOrEmpty(user))
               {
                  // If the server gave no user name, the host name of the licence server endpoint
                  // is used instead.
                  user = app_context.ConcurrentLicense.ServerEndpoint.BaseAddress.Host;
               }
            }
            else
            {
               // In local mode the token path is the only source. user and secret stay empty for
               // the load call below.
               clientSignInToken = PathUtil.Combine(app_context.CommonDataFolder, "PriraTor.lic");
            }

            // A concurrent result that already carries a load result is used directly. Otherwise
            // the licensing proxy loads the licence, and in concurrent mode it gets an empty token
            // path.
            var license_result = concurrent_license_result?.LoadLicenseResult ??
                                 LicensingServiceProxy.Instance.LoadLicense(clientSignInToken, ApplicationInstance.ApplicationFolders.ApplicationPath, ApplicationInstance.ApplicationInfo.ApplicationName,
                                    exe_name, instance, user, secret);

            // Every later licence test (IsConcurrent, IsValid, ThroughputQuotaMode,
            // IsBarcodePrinting) reads from the License after this call.
            app_context.License.ApplyLicenseLoadResult(license_result);

            // The authority server endpoint is read from config separately from the licence server
            // endpoint.
            var ac = new AuthorityServerEndpointOptions(
               read.ReadAuthorityServerUrl(),
               read.ReadAuthorityServerTenantId(),
               read.ReadAuthorityServerApiKey());

            // The authority server is given the licence's concurrent and throughput flags and the
            // licence endpoint. Its resulting ServerEndpoint is used for throughput below.
            app_context.AuthorityServer.SetAuthorityServerUrl(ac, app_context.License.IsConcurrent, app_context.License.ThroughputQuotaMode, app_context.ConcurrentLicense.ServerEndpoint);

            // This tests the loaded licence, not the config-derived concurrent flag, so the
            // licence decides whether the concurrent checks run.
            if (app_context.License.IsConcurrent)
            {
               #region Check concurrent validity

               //we may have traditional workstation, cached config or a removed token/transfer - attempt a fallback to one another if loading failed.
               
               if (!app_context.License.IsValid)
               {
                  //we tried to acquire but there was an expiry or something untoward and we'll prompt the user to fall back to no license or towards an alternative
                  if (app_context.Startup.Mode == ExecutionMode.Service ||
                      !ConcurrentLicenseUIUtil.PromptToReacquire(app_context, clientSignInToken, user, app_context.ConcurrentLicense, concurrent_license_result, SimpleNativeWindow.NoWindow(), logger))
                  {
                     // Service mode never prompts, so an invalid concurrent licence ends a service
                     // at once. Other modes stop only if the prompt returns false.
                     return false;
                  }
               }

               // The heartbeat starts only after the licence is valid or the user has accepted the
               // prompt.
               app_context.ConcurrentLicense.StartHeartbeat(app_context.License);

               #endregion

               #region Initialise throughput quotas (can happen after previous selection - we might now be in throughput mode)

               if (app_context.License.ThroughputQuotaMode)
               {
                  logger.LogInformation("Running in throughput quota mode");

                  // Throughput mode is switched on before the endpoint check, so the flag is set
                  // even when start-up then fails for lack of a server.
                  app_context.Throughput.ThroughputMode = true;
                  app_context.Throughput.ServerEndpoint = app_context.AuthorityServer.ServerEndpoint;

                  if (app_context.Throughput.ServerEndpoint?.IsConfigured() == true)
                  {
                     app_context.Throughput.PageMode = app_context.License.ThroughputQuotaPageMode;
                     // The counter name comes from the licence secret. The count is reset to zero
                     // before UpdateCounterStatus runs with the new quota and expiry.
                     app_context.Throughput.CounterName = app_context.Throughput.GetCounterName(secret);
                     app_context.Throughput.Quota = app_context.License.ThroughputQuota;
                     app_context.Throughput.CurrentCount = 0;
                     app_context.Throughput.Expires = app_context.License.ExpiryDate;

                     app_context.Throughput.UpdateCounterStatus();
                  }
                  else
                  {
                     // A throughput licence with no configured authority server cannot be checked,
                     // so start-up ends.
                     event_notifier.NotifyWarning(new NotificationEvent("Could not contact PriraTor Authority Server to validate the quota. Please contact your administrator.", "Fatal: could not contact server"));
                     return false;
                  }
               }

               #endregion
            }

            // Credit is upgraded to CreditAndPrint when the licence allows barcode printing. Every
            // later credit test checks both modes, so both behave alike afterwards.
            if (app_context.Startup.Mode == ExecutionMode.Credit && app_context.License.IsBarcodePrinting)
            {
               app_context.Startup.Mode = ExecutionMode.CreditAndPrint;
            }

            #region Validate Licensing -Stop execution if there are any licensing issues

            // Credit runs get the nagging notifier, and every other mode only logs invalid
            // licences.
            INotifyInvalidLicense invalid_license_notifier;
            if (app_context.Startup.Mode == ExecutionMode.Credit || app_context.Startup.Mode == ExecutionMode.CreditAndPrint)
            {
               invalid_license_notifier = new NagInvalidLicense(app_context, logger);
            }
            else
            {
               invalid_license_notifier = new LogInvalidLicense(clientSignInToken, logger);
            }

            LicensingIssues license_issues = new LicensingIssues(app_context, clientSignInToken, ApplicationInstance.ApplicationInfo, event_notifier, invalid_license_notifier, logger);

            // A false result from Report stops every mode except Credit and CreditAndPrint, which
            // continue whatever it returns.
            bool didReport = license_issues.Report();

            //Credit mode is OK to continue. All other modes must stop.
            if (app_context.Startup.Mode != ExecutionMode.Credit && app_context.Startup.Mode != ExecutionMode.CreditAndPrint && !didReport)
            {
               return false;
            }

            #endregion

            #endregion

            #region Check for dual routing mode (Service)

            // Dual routing comes from config but is never used with a barcode-printing licence.
            // Outside Service mode this value only affects mutex creation.
            bool dual_route = read.ReadUseDualRoutingMode() && !app_context.License.IsBarcodePrinting;

            if (app_context.Startup.Mode == ExecutionMode.Service)
            {
               //command line may have forced a dual route in test services mode
               if (!dual_route && service_options.ForceCachedConfig)
               {
                  // The command-line option can force dual routing on, but it cannot turn it off.
                  logger.LogInformation("Forcing start using cached copy of configuration");
                  dual_route = true;
               }

               if (dual_route)
               {
                  if (app_context.Startup.CommonDataLock.Locked)
                  {
                     //release the lock
                     app_context.Startup.CommonDataLock.ReleaseLock();
                  }

                  //check we can lock a named service mutex to ensure only one instance of the service runs on this machine
                  if (!service_options.IsLockAcquirable())
                  {
                     // Once the shared lock is released, this named service lock is what stops two
                     // processes running the same service.
                     event_notifier.NotifyWarning(new NotificationEvent(
                        $"Unable to start {service_options.ApplicationName} (instance #{ApplicationInstance.ApplicationInfo.InstanceNumber}) as this service is already running from another process on this computer.",
                        ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
                     return false;
                  }

                  //start using a cached copy of settings.
                  string service_cache_config_file_path = PathUtil.Combine(app_context.CommonDataFolder, service_options.CacheConfigName);
                  // Redirecting FilePath to the cache file keeps the settings already loaded from
                  // PriraTor.cfg; later saves go to the cache file instead of the shared config.
                  app_context.ConfigFile.FilePath = service_cache_config_file_path;
                  logger.LogInformation($"Detected dual routing mode, copying config to '{service_cache_config_file_path}'");
                  // The cache copy is made writable even if the shared config was opened read-only
                  // because the lock was not held.
                  app_context.ConfigFile.ReadOnly = false;
                  readonly_config = false;

                  if (app_context.Startup.DebugToFile)
                  {
                     // File logging is enabled again here for dual-routed services that never held
                     // the lock and so skipped the earlier enabling.
                     OILogController.SetLoggerEnabled("File", true);
                  }
                  // The temp folder is cleared again, because an unlocked service skipped the
                  // earlier clearing.
                  try
                  {
                     // clear out the temp folder for any temp images left over
                     StartupCommon.ClearInstanceTempFolder(app_context.Startup, logger);
                  }
                  catch (Exception ex)
                  {
                     event_notifier.NotifyWarning(new NotificationEvent(
                        $"Unable to start {ApplicationInstance.ApplicationInfo.ApplicationName} due to a failure clearing the temp folder '{ApplicationInstance.TempFolder}'\nError is '{ex.Message}'",
                        ApplicationInstance.ApplicationInfo.ApplicationInstanceName));

                     return false;
                  }
               }

               // Without dual routing, a service must hold the shared folder lock to run. In dual
               // routing the lock was released above and the named service mutex is relied on
               // instead, so that case skips this check.
               if (!dual_route && !app_context.Startup.CommonDataLock.Locked)
               {
                  // The warning shows the current lock file contents, so the user can see who
                  // holds the folder.
                  event_notifier.NotifyWarning(new NotificationEvent($"The common data folder '{app_context.CommonDataFolder}' is currently locked by '{app_context.Startup.CommonDataLock.FileContents}'.", "Unable to lock common data folder"));
                  return false;
               }
            }

            #endregion

            #region Acquire Mutexes

            // The set of mutexes depends on the service name, the config-derived concurrent flag
            // and dual routing. A null service_options gives an empty service name.
            var mutex_factory = new PriraTorMutexFactory(app_context, ApplicationInstance.ApplicationInfo);
            var service_name = service_options?.ApplicationName ?? string.Empty;
            mutexes.AddRange(mutex_factory.Create(service_name, concurrent, dual_route));

            // Not acquiring all the mutexes is reported as the application already running on this
            // computer.
            if (!mutexes.AcquireAllAllowingRetries(2500, 3000))
            {
               event_notifier.NotifyWarning(new NotificationEvent(
                  $"Unable to start {ApplicationInstance.ApplicationInfo.ApplicationName} (instance #{ApplicationInstance.ApplicationInfo.InstanceNumber}) as it is already running on this computer.",
                  ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
               return false;
            }

            #endregion

            #region Cache and Validate App Settings

            // get the config and transfer values to the folders etc
            if (app_context.Startup.CommonDataLock.Locked)
            {
               // The post-patch settings backup runs only for the lock holder and only when
               // PriraTor.cfg already existed before this start.
               if (!app_context.Startup.CreatedConfig)
               {
                  StartupCommon.BackupSettingsPostPatch(app_context, logger);
               }
            }

            #region Load / create app settings and validate

            logger.LogInformation("Starting settings items load");
            // A fresh ApplicationConfiguration is filled by the INI serialiser. The stored
            // BuildVersion is read first so the upgrade check below compares against the file's
            // original value, with -1 when the key is missing.
            app_context.AppConfig = new ApplicationConfiguration();
            
            //settings loader and upgrader may update this
            int stored_build_version = app_context.ConfigFile.GetSetting("Settings", "BuildVersion", -1);

            // Settings the app from the config
            var serialiser = new IniSerialiser(app_context.ConfigFile, logger);
            // A failed deserialise is only logged further down, and start-up continues with the
            // partly filled AppConfig.
            DeserialiseResult result = serialiser.Deserialise(app_context.AppConfig);

            // This flag depends only on whether the marker file sits beside the executable. It is
            // set whether or not the settings loaded.
            app_context.AppConfig.UseRalroTroExtensions = File.Exists(PathUtil.Combine(ApplicationInstance.ApplicationFolders.ApplicationPath, "Ralrotro_Customisations.txt"));

            if (result.Succeeded)
            {
               logger.LogInformation("Finished settings load");

               // The version checks below run only when the config's build number is newer than
               // the application's build.
               if (app_context.AppConfig.Meta.BuildVersion > PrimaryMetaSettings.CurrentBuildVersion)
               {
                  logger.LogInformation($"Loading config with newer build version of {app_context.AppConfig.Meta.BuildVersion} - application build version is {PrimaryMetaSettings.CurrentBuildVersion}");

                  var product_version = ApplicationInstance.ApplicationInfo.Version;
                  // If ApplicationVersion does not parse, both version checks are skipped and
                  // start-up continues.
                  if (Version.TryParse(app_context.AppConfig.ApplicationVersion, out Version config_version))
                  {
                     // We only want to display this warning when the config version is higher than the current application version.
                     if (config_version.Major > product_version.Major || (config_version.Major == product_version.Major && config_version.Minor > product_version.Minor))
                     {
                        var message = $"Unable to load newer configuration file '{app_context.ConfigFile.FilePath}'. This file has been saved with the newer version {config_version.Major}.{config_version.Minor} of {ApplicationInstance.ApplicationInfo.ProductName} which may not be compatible with the current version {product_version.Major}.{product_version.Minor}";
                        event_notifier.NotifyWarning(new NotificationEvent(message, $"Failed to Import Configuration File - {ApplicationInstance.ApplicationInfo.ApplicationInstanceName}"));
                        return false;
                     }

                     //the important thing is the version of the serialiser
                     if (Version.TryParse(app_context.AppConfig.SerialiserVersion, out Version serialiser_version) &&
                         serialiser_version > IniSerialiser.Version)
                     {
                        // A newer serialiser version only writes a note to the settings log. It
                        // does not stop start-up.
                        var message = $"The selected configuration file '{app_context.ConfigFile.FilePath}' was saved with the newer version {config_version.Major}.{config_version.Minor} (Build: {config_version.Build}.{config_version.Revision}) of {ApplicationInstance.ApplicationInfo.ProductName} which may not be compatible with the current version {product_version.Major}.{product_version.Minor} (Build: {product_version.Build}.{product_version.Revision})";
                        SettingsUtil.WriteToSettingsLog(app_context.Startup.LogFilePath, app_context.CommonDataFolder, message, logger);
                     }
                  }
               }

               // A failed validation is logged as a warning and does not stop start-up.
               if (SettingsValidator.ValidateFullConfig(app_context.AppConfig, true))
               {
                  logger.LogInformation("Finished settings validation");
               }
               else
               {
                  logger.LogWarning("Settings validation failed");
               }
            }
            else
            {
               logger.LogWarning($"Settings failed to load - {string.Join(",", result.ErrorMessages)}");
            }

            #endregion
            #endregion

            #region  Initialise Database auditing connection string to use the PriraTor Authority Server if licensed

            // The audit provider is chosen only now, once both the config and the licence are
            // loaded into the context.
            app_context.AuditDatabaseWriter.UpdateProvider(SelectAuditDatabase.ProviderFrom(app_context, logger));

            #endregion

            #region Validate the throughput quota

            // This happens after the initialisation of the application context because we need to retrieve the
            // authority service url from the configuration.
            if (app_context.License.IsConcurrent && app_context.License.ThroughputQuotaMode)
            {
               // This check needs the authority server settings from the config, which are set up
               // by this point.
               if (!app_context.Throughput.Check(app_context, event_notifier))
               {
                  event_notifier.NotifyWarning(new NotificationEvent("Shutting down because throughput quota has been exceeded or failed to read throughput quota", ApplicationInstance.ApplicationInfo.ApplicationName));
                  return false;
               }
            }
            #endregion

            #region initialise the dependency inject container with global helper classes

            // The WebView2 user data folder, the environment factory and the sign-in handler
            // factory are built in dependency order and handed to the context in one call.
            var web_view2userData = new WebView2UserDataFolder(app_context);
            var user_environment = new WebView2EnvironmentFactory(logger, web_view2userData);
            var desktop_sign_in_handler_factory = new DesktopSignInHandlerFactory(app_context, user_environment, logger);

            // The context receives the sign-in factory, the WebView2 environment and the notifier
            // here.
            app_context.Initialise(desktop_sign_in_handler_factory, user_environment, event_notifier);
            
            #endregion

            //set the dictionary folder path
            SpellChecker.Instance.DictionaryFolderPath = AppFolderPaths.Dictionaries(app_context);

            // Saving and the deferred load run only for service, credit modes, and Designer
            // running the classification-config validation tool.
            if (app_context.Startup.Mode == ExecutionMode.Service || app_context.Startup.Mode == ExecutionMode.Credit ||
                app_context.Startup.Mode == ExecutionMode.CreditAndPrint ||
                (app_context.Startup.Mode == ExecutionMode.Designer && app_context.Startup.Tools.Action == ToolActions.ValidateClassificationConfig))
            {
               // Designer stays read-only for the whole run, so the validation tool never saves.
               // Writable runs fill in missing UIDs first.
               if (!readonly_config)
               {
                  bool added = false;
                  SettingsUtil.PopulateMissingUids(app_context.AppConfig, new NullItemProgressFactory(logger), logger, out added);

                  // A newly created config is always saved. An existing one is saved only if UIDs
                  // were added or the build version rose. For example, a stored value of -1
                  // against build 12 triggers a save.
                  if (app_context.Startup.CreatedConfig)
                  {
                     logger.LogInformation("Save and create initial config file");
                     SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
                  }
                  else if (added || stored_build_version < app_context.AppConfig.Meta.BuildVersion)
                  {
                     logger.LogInformation("Saving upgraded config file");
                     SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
                  }
               }

               #region Cache other startup settings

               // Services skip the deferred loader. Other runs block on it, and any exception it
               // throws reaches the outer catch.
               if (app_context.Startup.Mode != ExecutionMode.Service)
               {
                  //small hit if we are not using all the service settings (because we are in designer mode)
                  var loader = new DesktopDeferredStartupServicesLoader(app_context, service_provider, logger);
                  loader.ExecuteAsync(CancellationToken.None).GetAwaiter().GetResult();
               }

               #endregion
            }

            // Memory diagnostics are logged after the settings and services are loaded.
            memory_services.LogDiagnostics();

            #region Log Set Debug modes

            //sort out debugging levels after we've loaded the settings
            string answer = string.Empty;
            // This mapping only updates the startup debug flags, and Default leaves them as they
            // were. Loggers enabled earlier in this method are not switched on or off here.
            switch (app_context.LogTargets)
            {
               case LogTargets.None:
                  app_context.Startup.DebugToFile = false;
                  app_context.Startup.DebugToScreen = false;
                  answer = "Log None";
                  break;
               case LogTargets.Screen:
                  app_context.Startup.DebugToFile = false;
                  app_context.Startup.DebugToScreen = true;
                  answer = "Log To Screen";
                  break;
               case LogTargets.File:
                  app_context.Startup.DebugToFile = true;
                  app_context.Startup.DebugToScreen = false;
                  answer = "Log To File";
                  break;
               case LogTargets.ScreenAndFile:
                  app_context.Startup.DebugToFile = true;
                  app_context.Startup.DebugToScreen = true;
                  answer = "Log To Screen And File";
                  break;
               case LogTargets.Default:
                  answer = "Default";
                  break;
            }
            logger.LogInformation("Debugging method set to: " + answer);

            #endregion

            // can the service mode execute?
            if (app_context.Startup.Mode == ExecutionMode.Service)
            {
               // A service needs both a valid licence and a licence for this particular service,
               // and either failure ends start-up.
               if (!app_context.License.IsValid)
               {
                  event_notifier.NotifyWarning(new NotificationEvent("Aborting: PriraTor - Unlicensed - Please install a valid license.",
                     ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
                  return false;
               }
               if (!service_options.IsLicensed)
               {
                  event_notifier.NotifyWarning(new NotificationEvent("Aborting: PriraTor - Unlicensed for " + service_options.ApplicationName + " - Please install a valid license.",
                     ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
                  return false;
               }
            }
            // Reaching this line means every stage passed, and the mutexes added above stay in the
            // caller's collection.
            return true;
         }
         catch (Exception ex)
         {
            // The exception is passed as the argument of the structured template. Every failure
            // caught here gives the same false result as a refused stage.
            logger.LogError("{ex}", ex);
            return false;
         }
      }

      /// <summary>
      /// Does nothing unless a Screen logger is registered and is a ScreenLogger. Otherwise it
      /// reads the saved "DebugWindow" position from the Settings section and applies it to the
      /// window. The other arguments to Load are its fallback values when nothing is stored.
      /// </summary>
      private static void SetScreenLoggerWindowPosition(IConfigFile config_file, ILogger logger)
      {
         // set position of the debug window
         var screen_logger = OILogController.Instance["Screen"]?.EventLogger as PriraTor.Desktop.Logging.ScreenLogger;
         if (screen_logger != null)
         {
            var store = new Desktop.UI.Wpf.WindowPositionConfigStore("DebugWindow", config_file, "Settings", logger);

            var loaded_position = store.Load(System.Windows.WindowState.Normal, System.Windows.Rect.Empty, true);
            screen_logger.SetWindowPosition(loaded_position);
         }
      }

      #endregion
   }
}
