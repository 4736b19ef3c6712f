using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Settings;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Architecture.CommandPattern;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Interfaces;
using PriraTor.Core.Environment;
using PriraTor.Core.Environment.Windows;
using PriraTor.IO;
using PriraTor.Settings.NodaTime;
using Microsoft.Extensions.Logging;
using NodaTime;
using AppContext = PriraTor.Core.Common.AppContext;


namespace PriraTor.Core.Settings
{
    public static class SettingsUtil
    {
        /// <summary>
        /// Copies each selected source item into the target collection, replacing any target item
        /// that shares its uid or its name. Returns false after logging if any step throws; items
        /// added before the failure stay in the target.
        /// </summary>
        public static bool MergeCollection<T>(string type_name, PrimaryConfigurationCollection<T> source_items, PrimaryConfigurationCollection<T> target_items, IEnumerable<string> selected, ILogger logger)
            where T : class, IPrimaryConfigurationObject<T>
        {
            try
            {
                foreach (var source_item in selected)
                {
                    // Each selected name must exist in source_items; a missing name throws and
                    // ends the whole merge with false.
                    var item = source_items[source_item];

                    T target_with_same_uid = null;
                    T target_with_same_name = null;
                    
                    // An item with a uid replaces the target with that uid, then also drops any
                    // other target already holding its name, so the target ends with one item per
                    // uid and per name.
                    if (!string.IsNullOrEmpty(item.Meta.Uid))
                    {
                        if(target_items.TryGetByUid(item.Meta.Uid, out target_with_same_uid))
                        {
                            // A uid match with a different name (ignoring case) is a rename, so
                            // only a warning is logged and the old item is still removed.
                            if (string.Compare(item.Name, target_with_same_uid.Name, StringComparison.CurrentCultureIgnoreCase) != 0)

                                logger.LogWarning($"Renaming {type_name} '{target_with_same_uid.Name}' to '{item.Name}'");
                            target_items.Remove(target_with_same_uid);
                        }


                        // Runs after the uid match was removed, so a same-uid item that also
                        // matches by name is not removed twice.
                        if (target_items.TryGetByName(item.Name, out target_with_same_name))
                        {
                            logger.LogWarning($"Removing {type_name} with duplicate name '{target_with_same_name.Name}'");
                            target_items.Remove(target_with_same_name);
                        }


                    }
                    else
                    {
                        //Version 3.4 Did Not Store Uid, Try And Use Name
                        if (target_items.TryGetByName(item.Name, out target_with_same_name))
                        {
                            // Without a stored uid the item inherits the uid of the target it
                            // replaces by name, so references held elsewhere by that uid keep
                            // working.
                            item.Meta.Uid = target_with_same_name.Meta.Uid;
                            target_items.Remove(target_with_same_name);
                        }
                               
                        // Reached when no name matched, or the matched target itself had no uid;
                        // either way the item gets a fresh uid before it is added.
                        if (string.IsNullOrEmpty(item.Meta.Uid))
                        {
                            item.Meta.Uid = Guid.NewGuid().ToString("D");
                        }

                    }

                    // Added after the removals so the target never holds two items with the same
                    // uid or name.
                    target_items.Add(item);
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
      
        }

        /// <summary>
        /// Gives every stored item without a uid a new GUID, reporting progress per item type, then
        /// validates references. needs_saving is true only when at least one uid was assigned;
        /// returns false after logging on any exception.
        /// </summary>
        public static bool PopulateMissingUids(ApplicationConfiguration app_config, IItemProgressFactory item_progress_factory, ILogger logger, out bool needs_saving)
        {
            needs_saving = false;

            try
            {
                var connection_profile_configs = app_config.ConnectionProfiles;
                var job_configs = app_config.Jobs;
                var kfi_configs = app_config.Kfis;
                var upload_configs = app_config.Uploads;
                var route_configs = app_config.Routes;
                var report_configs = app_config.Reports;
                var barcode_configs = app_config.BarcodePrintTemplates;

                // ToList snapshots the items missing uids before any uid is assigned, so the loops
                // below are not affected by setting Meta.Uid.
                var connection_profile_configs_missing_uids = connection_profile_configs.Where(c => string.IsNullOrEmpty(c.Meta.Uid)).ToList();
                var job_configs_missing_uids = job_configs.Where(j => string.IsNullOrEmpty(j.Meta.Uid)).ToList();
                var kfi_configs_missing_uids = kfi_configs.Where(k => string.IsNullOrEmpty(k.Meta.Uid)).ToList();
                var upload_configs_missing_uids = upload_configs.Where(u => string.IsNullOrEmpty(u.Meta.Uid)).ToList();
                var route_configs_missing_uids = route_configs.Where(r => string.IsNullOrEmpty(r.Meta.Uid)).ToList();
                var reports_configs_missing_uids = report_configs.Where(r => string.IsNullOrEmpty(r.Meta.Uid)).ToList();
                var barcode_configs_missing_uids = barcode_configs.Where(b => string.IsNullOrEmpty(b.Meta.Uid)).ToList();

                // Zero here means nothing is touched: no progress is shown and needs_saving stays
                // false.
                int requires_uid_update = connection_profile_configs_missing_uids.Count() +
                                          job_configs_missing_uids.Count() +
                                          kfi_configs_missing_uids.Count() +
                                          upload_configs_missing_uids.Count() +
                                          route_configs_missing_uids.Count() +
                                          reports_configs_missing_uids.Count() +
                                          barcode_configs_missing_uids.Count();


                if (requires_uid_update > 0)
                {

                    int total_items_to_upgrade = connection_profile_configs.Count() +
                                                 job_configs.Count() +
                                                 kfi_configs.Count() +
                                                 upload_configs.Count() +
                                                 route_configs.Count() +
                                                 report_configs.Count() +
                                                 barcode_configs.Count();
                    
                    // The overall maximum counts the missing uids plus every item, because the
                    // reference validation below also advances this progress. For example 3
                    // missing uids among 40 items gives 43.
                    using (var upgrade_status = item_progress_factory.CreateItemProgress("Upgrading Settings", null, requires_uid_update + total_items_to_upgrade))
                    {
                        //
                        // Connection Profiles
                        //
                        using (var connection_profiles_status = item_progress_factory.CreateItemProgress( "Upgrading Connection Profiles", "Upgrading Connection Profiles", connection_profile_configs_missing_uids.Count()))
                        {
                            upgrade_status.StatusMessage = "Upgrading Connection Profiles";

                            var number_to_process = connection_profile_configs_missing_uids.Count();
                            // Starts at 1 so the message reads "1 of N" and the final StatusValue
                            // equals N.
                            var processed = 1;

                            foreach (var doc in connection_profile_configs_missing_uids)
                            {
                                connection_profiles_status.StatusMessage = $"Upgrading Connection Profile {processed} of {number_to_process}";

                                var new_guid = Guid.NewGuid().ToString("D");
                                doc.Meta.Uid = new_guid;

                                connection_profiles_status.StatusValue = processed;
                                processed++;
                            }

                            connection_profiles_status.Complete($"{connection_profile_configs_missing_uids.Count()} Connection Profiles Updated");
                            // Advances the overall progress by the whole section at once rather
                            // than per item.
                            upgrade_status.StatusValue = upgrade_status.StatusValue + connection_profile_configs_missing_uids.Count();
                        }

                        //
                        // Jobs
                        //
                        using (var jobs_status = item_progress_factory.CreateItemProgress("Upgrading Jobs", "Upgrading Jobs", job_configs_missing_uids.Count()))
                        {
                            upgrade_status.StatusMessage = "Upgrading Jobs";

                            var number_to_process = job_configs_missing_uids.Count();
                            var processed = 1;

                            foreach (var doc in job_configs_missing_uids)
                            {
                                jobs_status.StatusMessage = $"Upgrading Job {processed} of {number_to_process}";

                                var new_guid = Guid.NewGuid().ToString("D");
                                doc.Meta.Uid = new_guid;

                                jobs_status.StatusValue = processed;
                                processed++;
                            }

                            jobs_status.Complete($"{job_configs_missing_uids.Count()} Jobs Updated");
                            upgrade_status.StatusValue = upgrade_status.StatusValue + job_configs_missing_uids.Count();
                        }

                        //
                        // Kfi Configs
                        //
                        using (var kfi_status = item_progress_factory.CreateItemProgress("Upgrading Kfis", "Upgrading Kfis", kfi_configs_missing_uids.Count()))
                        {
                            upgrade_status.StatusMessage = "Upgrading Kfis";

                            var number_to_process = kfi_configs_missing_uids.Count();
                            var processed = 1;

                            foreach (var doc in kfi_configs_missing_uids)
                            {
                                kfi_status.StatusMessage = $"Upgrading Kfi {processed} of {number_to_process}";

                                var new_guid = Guid.NewGuid().ToString("D");
                                doc.Meta.Uid = new_guid;

                                kfi_status.StatusValue = processed;
                                processed++;
                            }

                            kfi_status.Complete($"{kfi_configs_missing_uids.Count()} Kfis Updated");
                            upgrade_status.StatusValue = upgrade_status.StatusValue + kfi_configs_missing_uids.Count();
                        }

                        //
                        // Upload Configs
                        //
                        using (var upload_status = item_progress_factory.CreateItemProgress( "Upgrading Uploads", "Upgrading Uploads", upload_configs_missing_uids.Count()))
                        {
                            upgrade_status.StatusMessage = "Upgrading Uploads";


                            var number_to_process = upload_configs_missing_uids.Count();
                            var processed = 1;

                            foreach (var doc in upload_configs_missing_uids)
                            {
                                upload_status.StatusMessage = $"Upgrading Upload {processed} of {number_to_process}";

                                var new_guid = Guid.NewGuid().ToString("D");
                                doc.Meta.Uid = new_guid;

                                upload_status.StatusValue = processed;
                                processed++;
                            }

                            upload_status.Complete($"{upload_configs_missing_uids.Count()} Uploads Updated");
                            upgrade_status.StatusValue = upgrade_status.StatusValue + upload_configs_missing_uids.Count();
                        }

                        //
                        // Route Configs
                        //
                        using (var route_status = item_progress_factory.CreateItemProgress("Upgrading Routes", "Upgrading Routes", route_configs_missing_uids.Count()))
                        {
                            upgrade_status.StatusMessage = "Upgrading Routes";

                            var number_to_process = route_configs_missing_uids.Count();
                            var processed = 1;

                            foreach (var doc in route_configs_missing_uids)
                            {
                                route_status.StatusMessage = $"Upgrading Route {processed} of {number_to_process}";

                                var new_guid = Guid.NewGuid().ToString("D");
                                doc.Meta.Uid = new_guid;

                                route_status.StatusValue = processed;
                                processed++;
                            }

                            route_status.Complete($"{route_configs_missing_uids.Count()} Routes Updated");
                            upgrade_status.StatusValue = upgrade_status.StatusValue + route_configs_missing_uids.Count();
                        }

                        //
                        // Report Configs
                        //
                        using (var report_status = item_progress_factory.CreateItemProgress("Upgrading Reports", "Upgrading Reports", reports_configs_missing_uids.Count()))
                        {
                            upgrade_status.StatusMessage = "Upgrading Reports";


                            var number_to_process = reports_configs_missing_uids.Count();
                            var processed = 1;

                            foreach (var doc in reports_configs_missing_uids)
                            {
                                report_status.StatusMessage = $"Upgrading Report {processed} of {number_to_process}";

                                var new_guid = Guid.NewGuid().ToString("D");
                                doc.Meta.Uid = new_guid;

                                report_status.StatusValue = processed;
                                processed++;
                            }

                            report_status.Complete($"{reports_configs_missing_uids.Count()} Reports Updated");
                            upgrade_status.StatusValue = upgrade_status.StatusValue + reports_configs_missing_uids.Count();
                        }

                        //
                        // Barcode Print Configs
                        //
                        using (var barcode_status = item_progress_factory.CreateItemProgress("Upgrading Barcodes", "Upgrading Barcodes", barcode_configs_missing_uids.Count()))
                        {
                            upgrade_status.StatusMessage = "Upgrading Barcodes";


                            var number_to_process = barcode_configs_missing_uids.Count();
                            var processed = 1;

                            foreach (var doc in barcode_configs_missing_uids)
                            {
                                barcode_status.StatusMessage = $"Upgrading Barcode {processed} of {number_to_process}";

                                var new_guid = Guid.NewGuid().ToString("D");
                                doc.Meta.Uid = new_guid;

                                barcode_status.StatusValue = processed;
                                processed++;
                            }

                            barcode_status.Complete($"{barcode_configs_missing_uids.Count()} Barcodes Updated");
                            upgrade_status.StatusValue = upgrade_status.StatusValue + barcode_configs_missing_uids.Count();
                        }

                        // Runs only after every section has its uid, since references are checked
                        // against the new uids.
                        var status = ConfigurationReferenceValidator.ValidateAllReferences(app_config, upgrade_status, logger).Succeeded ? "Settings successfully upgraded" : "Settings upgraded with errors";

                        upgrade_status.Complete(status);
                    }
                    
                    needs_saving = true;


                }

                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes the INFO section describing the application, user, machine, OS, current time and
        /// licence; returns false after logging if any write throws, leaving earlier keys written.
        /// </summary>
        public static bool ApplyEnvironmentInfo(PriraTor.Settings.IConfigFile config_file, ApplicationLicense license_info, ILogger logger)
        {
            try
            {
                config_file.SaveSetting("INFO", "Name", ApplicationInstance.ApplicationInfo.ApplicationName);
                config_file.SaveSetting("INFO", "Instance", ApplicationInstance.ApplicationInfo.InstanceNumber);
                config_file.SaveSetting("INFO", "Version", ApplicationInstance.ApplicationInfo.MajorAndMinorVersion);
                config_file.SaveSetting("INFO", "Build", ApplicationInstance.ApplicationInfo.RevisionAndBuildVersion);
                config_file.SaveSetting("INFO", "User", System.Environment.UserName);
                config_file.SaveSetting("INFO", "Computer", System.Environment.MachineName);
                config_file.SaveSetting("INFO", "OS", WindowsSystemInfo.Instance.OSVersionName);
                config_file.SaveDateSetting("INFO", "Date", SystemClock.Instance.GetCurrentInstant());
                // Stored as "level-type", joined by a hyphen.
                config_file.SaveSetting("INFO", "Type", license_info.LicenseLevelName + "-" + license_info.LicenseTypeName);
                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Appends one timestamped line to "&lt;ApplicationName&gt;_Settings.log". Failures are
        /// logged and swallowed so a log write never interrupts the caller.
        /// </summary>
        public static void WriteToSettingsLog(string log_file_path, string common_data_folder, string message, ILogger logger)
        {
            try
            {
                // With no log path the file goes under a Logs folder in the common data folder;
                // otherwise it sits beside the given log file.
                string target_directory = string.IsNullOrEmpty(log_file_path) ? 
                    PathUtil.Combine(common_data_folder, "Logs") : 
                    Path.GetDirectoryName(log_file_path);

                DirectoryUtil.Create(target_directory, logger);
                string file = PathUtil.Combine(target_directory, ApplicationInstance.ApplicationInfo.ApplicationName +"_Settings.log");

                // Line format is "#yyyy/MM/dd HH:mm:ss#,message" in local time; the quoted
                // separators keep '/' and ':' fixed whatever the current culture.
                File.AppendAllLines(file, new[] { "#" + DateTime.Now.ToString("yyyy'/'MM'/'dd HH':'mm':'ss") + "#," + message });

            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Queues the save rather than writing now. The configuration is cloned first so later
        /// edits to the live configuration do not leak into the queued write. Returns the queued save, which
        /// callers may await or discard.
        /// </summary>
        public static Task SerialiseAndSaveAppSettings(this AppContext app_context, ILogger logger)
        {
            var cloned_app_config = app_context.AppConfig.DeepClone();
            
            // Read now, on the caller's thread, and captured with the clone for the queued work.
            var application_version = ApplicationInstance.ApplicationInfo.FullVersion;
            return app_context.SaveTaskManager.Queue(() =>
            {
                // The environment info is written before serialising, so it goes out in the same
                // Save call.
                ApplyEnvironmentInfo(app_context.ConfigFile, app_context.License, logger);
                SerialiseAndSave(cloned_app_config, application_version, app_context.ConfigFile, logger);
            });
            
        }

        /// <summary>
        /// Stamps the version, serialises into the config file, drops empty sections and saves.
        /// Returns false if serialising fails, section removal reports a negative count, or Save
        /// fails.
        /// </summary>
        public static bool SerialiseAndSave(ApplicationConfiguration app_config, string application_version, PriraTor.Settings.IConfigFile config_file, ILogger logger)
        {
            app_config.ApplicationVersion = application_version;

            var serialiser = new PriraTor.Settings.Serialisers.IniSerialisers.IniSerialiser(config_file, logger);
            var results = serialiser.Serialise(app_config);
            
            if (results.Succeeded)
            {
                int section_removal_count_result = config_file.RemoveEmptySections();
                if(section_removal_count_result < 0)
                {
                    return false;
                }

                return config_file.Save();
            }

            return false;
        }

        /// <summary>
        /// Indexes by the stored current name, so the result depends on how the collection's
        /// indexer handles a name it does not hold.
        /// </summary>
        public static JobConfiguration CurrentJob(AppContext app_context)
        {
            return app_context.AppConfig.Jobs[app_context.AppConfig.CurrentJobName];
        }

        public static KfiConfiguration CurrentKfi(AppContext app_context)
        {
            return app_context.AppConfig.Kfis[app_context.AppConfig.CurrentKfiName];
        }

        public static UploadConfiguration CurrentUpload(this AppContext app_context)
        {
            return app_context.AppConfig.Uploads[app_context.AppConfig.CurrentUploadName];
        }
    }
}
