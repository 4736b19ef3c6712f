/*
 * Repairs the links between configuration items, where each link holds both a Uid and a Name
 * pointing at a connection profile, job, KFI, upload, route, report or barcode print template.
 * ValidateAllReferences builds case-insensitive Uid-to-name and name-to-Uid maps for every item
 * kind. It then walks jobs, KFIs, uploads, routes, reports and job buttons, passing each link to a
 * ValidateUidRef or ValidateUidRefs helper. A helper trusts a found Uid and syncs the name, or
 * else falls back to the name to fill in the Uid. Fixes are written back through setter callbacks,
 * because references are replaced with `with` copies rather than edited. The public
 * ValidateNameReferencesOn methods check one item at a time against app_config directly and return
 * false when a non-empty link matches nothing.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Info;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Settings;

/// <summary>
/// Holds only static methods and keeps no instance state, so each call works solely on the
/// ApplicationConfiguration, callbacks and logger it is given.
/// </summary>
public class ConfigurationReferenceValidator
{
    /// <summary>
    /// Checks and repairs every cross-reference in app_config in place. It returns a result built
    /// from one shared ValidateReferenceInfo, with each helper's result merged in through
    /// CombineWith. StatusMessage is set at the start of each phase, and StatusValue is advanced by
    /// the item count of the job, KFI, upload and route phases.
    /// </summary>
    public static SuccessResult<ValidateReferenceInfo> ValidateAllReferences(ApplicationConfiguration app_config, ItemProgress progress, ILogger logger)
    {
        // The try spans the whole validation, so an exception in any phase abandons the later
        // phases. Fixes already applied through setters stay in app_config, and the exception is
        // logged and returned as an error result instead of being thrown.
        try
        {
            // info collects counts for the whole run. The job-button pass below bumps its
            // FixedCount directly, while the helper calls report their own counts through the
            // results they return.
            var info = new ValidateReferenceInfo();

            logger.LogInformation("Validating All References");

            // Most of these collections are read several times below (twice for the maps, once in
            // their pass and once for Count), so each is fetched into a local once and reused.
            var connection_profiles = app_config.ConnectionProfiles;
            var jobs = app_config.Jobs;
            var kfis = app_config.Kfis;
            var uploads = app_config.Uploads;
            var routes = app_config.Routes;
            var reports = app_config.Reports;
            var barcodes = app_config.BarcodePrintTemplates;

            // Uid-to-Name maps, used when a reference carries a Uid. The comparer makes lookups
            // case-insensitive, so 'ABC' and 'abc' are one key. Two items sharing a Uid, or whose
            // Uids differ only by case, make ToDictionary throw ArgumentException, as does a null
            // Uid. The outer catch turns either into an error result before any link is checked.
            var connection_profile_uids = connection_profiles.ToDictionary(o => o.Meta.Uid, o => o.Name, StringComparer.CurrentCultureIgnoreCase);
            var job_uids = jobs.ToDictionary(o => o.Meta.Uid, o => o.Name, StringComparer.CurrentCultureIgnoreCase);
            var kfi_uids = kfis.ToDictionary(o => o.Meta.Uid, o => o.Name, StringComparer.CurrentCultureIgnoreCase);
            var upload_uids = uploads.ToDictionary(o => o.Meta.Uid, o => o.Name, StringComparer.CurrentCultureIgnoreCase);
            var route_uids = routes.ToDictionary(o => o.Meta.Uid, o => o.Name, StringComparer.CurrentCultureIgnoreCase);
            var report_uids = reports.ToDictionary(o => o.Meta.Uid, o => o.Name, StringComparer.CurrentCultureIgnoreCase);
            var barcode_uids = barcodes.ToDictionary(o => o.Meta.Uid, o => o.Name, StringComparer.CurrentCultureIgnoreCase);

            // Name-to-Uid maps, used to recover a Uid from a name. Like the Uid maps they are
            // case-insensitive, so items named 'Daily' and 'daily' in the same collection make
            // this throw and end the run in the catch below.
            var connection_profile_names = connection_profiles.ToDictionary(o => o.Name, o => o.Meta.Uid, StringComparer.CurrentCultureIgnoreCase);
            var job_names = jobs.ToDictionary(o => o.Name, o => o.Meta.Uid, StringComparer.CurrentCultureIgnoreCase);
            var kfi_names = kfis.ToDictionary(o => o.Name, o => o.Meta.Uid, StringComparer.CurrentCultureIgnoreCase);
            var upload_names = uploads.ToDictionary(o => o.Name, o => o.Meta.Uid, StringComparer.CurrentCultureIgnoreCase);
            var route_names = routes.ToDictionary(o => o.Name, o => o.Meta.Uid, StringComparer.CurrentCultureIgnoreCase);
            var report_names = reports.ToDictionary(o => o.Name, o => o.Meta.Uid, StringComparer.CurrentCultureIgnoreCase);
            var barcode_names = barcodes.ToDictionary(o => o.Name, o => o.Meta.Uid, StringComparer.CurrentCultureIgnoreCase);

            // Validate Job References
            progress.StatusMessage = "Validating Job References";
            // result is created from the same info object before any helper runs. The local
            // function below captures it, so it has to be assigned before the first call to
            // ValidateUidRefConnectionProfile.
            var result = SuccessResult.FromInfo(info);

            // Connection profile links are plain Uid/Name string pairs rather than
            // NamedObjectReference records, so they go through the string overload, with a
            // separate setter for each field. Links that are unassigned or use a dynamic name are
            // skipped entirely. string.Empty is passed as the default name, which that overload
            // excludes from name lookup.
            void ValidateUidRefConnectionProfile(ConnectionProfileReference reference)
            {
                if (reference.IsAssigned && !reference.UseDynamicName)
                {
                    result.CombineWith(ValidateUidRef("Connection Profile", connection_profile_uids, connection_profile_names,
                                                      reference.Uid, reference.Name, string.Empty,
                                                      uid => reference.Uid = uid,
                                                      name => reference.Name = name,
                                                      logger));
                }
            }

            // Only COMPOUND profiles carry an AliasOf link to another connection profile, so other
            // types are passed over. These checks run under the 'Validating Job References'
            // status, before any job is visited.
            foreach (var connection_profile in connection_profiles)
            {
                if (connection_profile.Type == ConnectionTypes.COMPOUND)
                {
                    result.CombineWith(ValidateUidRef("ConnectionProfile", connection_profile_uids, connection_profile_names, connection_profile.AliasOf, 
                                                      reference => connection_profile.AliasOf = reference, 
                                                      logger));
                }
            }
            foreach (var job in jobs)
            {
                // Every import file connector, every import folder connector and the output
                // profile of the job each hold their own connection profile link, and each link is
                // checked independently.
                foreach (var profile in job.ImportFileConnectorProfiles)
                {
                    ValidateUidRefConnectionProfile(profile.ConnectionProfileReference);
                }
                foreach (var profile in job.ImportFolderConnectorProfiles)
                {
                    ValidateUidRefConnectionProfile(profile.ConnectionProfileReference);
                }
                ValidateUidRefConnectionProfile(job.OutputConnectionProfileReference);
                // Each single link is replaced through its setter only when the helper finds
                // something to fix. Kfi and DefaultKfi are both checked against the same KFI maps.
                result.CombineWith(ValidateUidRef("KFI", kfi_uids, kfi_names, job.Kfi,
                                                  reference => job.Kfi = reference, 
                                                  logger));
                result.CombineWith(ValidateUidRef("DefaultKFI", kfi_uids, kfi_names, job.DefaultKfi,
                                                  reference => job.DefaultKfi = reference,
                                                  logger));
                result.CombineWith(ValidateUidRef("Upload", upload_uids, upload_names, job.Upload, 
                                                  reference => job.Upload = reference, 
                                                  logger));
                // CascadedJob points at another job through the job maps. Only the link itself is
                // resolved here, so a job pointing at itself or a longer chain of jobs is accepted
                // as long as each Uid or name exists.
                result.CombineWith(ValidateUidRef("Job", job_uids, job_names, job.CascadedJob, 
                                                  reference => job.CascadedJob = reference, 
                                                  logger));
                // A template named exactly '_Default' (case-sensitive comparison) is skipped. It
                // is never looked up in the barcode maps and its Uid is left as it is.
                if (job.EdrmsBarcodePrintTemplate.Name != "_Default")
                {
                    result.CombineWith(ValidateUidRef("Barcode", barcode_uids, barcode_names, job.EdrmsBarcodePrintTemplate, 
                                                      reference => job.EdrmsBarcodePrintTemplate = reference, 
                                                      logger));
                }
                result.CombineWith(ValidateUidRef("Report", report_uids, report_names, job.AuditReport, 
                                                  reference => job.AuditReport = reference, 
                                                  logger));
                // AvailableKfis is a list of links. ValidateUidRefs fixes entries inside that list
                // and calls the setter once if any entry changed.
                result.CombineWith(ValidateUidRefs("KFI", kfi_uids, kfi_names, job.AvailableKfis, 
                                                   items => job.AvailableKfis = items, 
                                                   logger));
            }
            // The job phase advances progress by the number of jobs in one step, after all of them
            // are processed, not once per job.
            progress.StatusValue += jobs.Count();

            // Validate KFI References
            progress.StatusMessage = "Validating KFI References";
            foreach (var kfi in kfis)
            {
                ValidateUidRefConnectionProfile(kfi.ConnectionProfileReference);
                // Grid input documents hang off each KFI field, and SelectMany flattens them
                // across all fields so that every grid's connection profile link is checked. A
                // null GridInputDocuments on any field would throw here and end the whole run in
                // the catch.
                foreach (var grid in kfi.Fields.SelectMany(f => f.GridInputDocuments))
                {
                    ValidateUidRefConnectionProfile(grid.ConnectionProfileReference);
                }
                result.CombineWith(ValidateUidRef("Upload", upload_uids, upload_names, kfi.Upload, 
                                                  reference => kfi.Upload = reference, 
                                                  logger));
                // Kfi2 links a KFI to another KFI and is resolved against the same KFI maps as the
                // jobs' KFI links.
                result.CombineWith(ValidateUidRef("KFI", kfi_uids, kfi_names, kfi.Kfi2, 
                                                  reference => kfi.Kfi2 = reference, 
                                                  logger));
                // Both exception job lists are checked entry by entry against the job maps, each
                // through its own setter.
                result.CombineWith(ValidateUidRefs("Job", job_uids, job_names, kfi.DataExceptionJobs,
                                                   items => kfi.DataExceptionJobs = items, 
                                                   logger));
                result.CombineWith(ValidateUidRefs("Job", job_uids, job_names, kfi.RegoExceptionJobs, 
                                                   items => kfi.RegoExceptionJobs = items,                                                                                                       
                                                   logger));
            }
            progress.StatusValue += kfis.Count();

            // Validate Upload References
            progress.StatusMessage = "Validating Upload References";
            foreach (var upload in uploads)
            {
                ValidateUidRefConnectionProfile(upload.ConnectionProfileReference);
                // ChainToUpload links an upload to another upload, while SourceKfi links it back
                // to a KFI. Each resolves against its own pair of maps.
                result.CombineWith(ValidateUidRef("Upload", upload_uids, upload_names, upload.ChainToUpload, 
                                                  reference => upload.ChainToUpload = reference, 
                                                  logger));
                result.CombineWith(ValidateUidRef("KFI", kfi_uids, kfi_names, upload.SourceKfi, 
                                                  reference => upload.SourceKfi = reference, 
                                                  logger));
            }
            progress.StatusValue += uploads.Count();

            // Validate Route References
            progress.StatusMessage = "Validating Route References";
            foreach (var route in routes)
            {
                // Routes have folder connectors and, for each routing rule, output connectors.
                // SelectMany flattens the output connectors of all rules into one loop.
                foreach (var profile in route.ImportFolderConnectorProfiles)
                {
                    ValidateUidRefConnectionProfile(profile.ConnectionProfileReference);
                }
                foreach (var rule in route.RoutingRules.SelectMany(r => r.OutputConnectorProfiles))
                {
                    ValidateUidRefConnectionProfile(rule.ConnectionProfileReference);
                }
                // A route's KFI and upload links resolve against the same maps the jobs use.
                result.CombineWith(ValidateUidRef("KFI", kfi_uids, kfi_names, route.Kfi, 
                                                  reference => route.Kfi = reference, 
                                                  logger));
                result.CombineWith(ValidateUidRef("Upload", upload_uids, upload_names, route.Upload, 
                                                  reference => route.Upload = reference, 
                                                  logger));
                // CascadedRoute and RecognitionRoutes both resolve against the route maps, the
                // first as a single link and the second as a list.
                result.CombineWith(ValidateUidRef("Route", route_uids, route_names, route.CascadedRoute, 
                                                  reference => route.CascadedRoute = reference, 
                                                  logger));
                result.CombineWith(ValidateUidRefs("Route", route_uids, route_names, route.RecognitionRoutes, 
                                                   items => route.RecognitionRoutes = items, 
                                                   logger));
            }
            // Validate the InitialRoute in app_config
            result.CombineWith(ValidateUidRef("Route", route_uids, route_names, app_config.InitialServiceRoute,
                                              reference => app_config.InitialServiceRoute = reference, 
                                              logger));
            // The application-level initial route is checked once, outside the loop, before the
            // routes are counted into progress.
            progress.StatusValue += routes.Count();

            // Validate Report References
            progress.StatusMessage = "Validating Report References";
            // Reports store their target as two loose fields and a flag instead of a reference
            // record. Each target is therefore wrapped in a temporary NamedObjectReference,
            // validated, and copied back only if it changed.
            foreach (var report in reports)
            {
                // A report whose JobOrRouteName is exactly '(All)' is skipped, with no lookup in
                // either map.
                if (report.JobOrRouteName != "(All)")
                {
                    // isForJob selects the job maps. Otherwise the same name and Uid are resolved
                    // as a route.
                    if (report.isForJob)
                    {
                        var job_reference = new NamedObjectReference<JobConfiguration>()
                        {
                            Name = report.JobOrRouteName,
                            Uid = report.JobOrRouteUid,
                        };
                        // The original record is kept so that a change can be detected afterwards.
                        // The setter lambda replaces this local, not a field of the report.
                        var old_job_reference = job_reference;
                        result.CombineWith(ValidateUidRef("Job", job_uids, job_names, job_reference,
                                                          reference => job_reference = reference, 
                                                          logger));
                        // The setter only ever receives a `with` copy with a new Name or Uid.
                        // Comparing against the kept original therefore shows whether a fix was
                        // applied, and only then are both report fields overwritten from the
                        // local.
                        if (job_reference != old_job_reference)
                        {
                            report.JobOrRouteName = job_reference.Name;
                            report.JobOrRouteUid = job_reference.Uid;
                        }
                    }
                    else
                    {
                        // Same wrap, validate and copy-back as the job case, but against the route
                        // maps.
                        var route_reference = new NamedObjectReference<RouteConfiguration>()
                        {
                            Name = report.JobOrRouteName,
                            Uid = report.JobOrRouteUid,
                        };
                        var old_route_reference = route_reference;
                        result.CombineWith(ValidateUidRef("Route", route_uids, route_names, route_reference, 
                                                          reference => route_reference = reference, 
                                                          logger));
                        if (route_reference != old_route_reference)
                        {
                            report.JobOrRouteName = route_reference.Name;
                            report.JobOrRouteUid = route_reference.Uid;
                        }
                    }
                }
            }

            // Validate Job Buttons
            foreach (var job_button in app_config.JobButtons.Buttons.ExceptNulls())
            {
                Dictionary<string, string>? reference_uids = null;
                Dictionary<string, string>? reference_names = null;
                string? reference_type = null;

                // Any ButtonType other than these five leaves reference_uids null, so the button
                // is skipped below.
                if (job_button.ButtonType == JobButtonTypes.JOB)
                {
                    reference_uids = job_uids;
                    reference_names = job_names;
                    reference_type = "Job";
                }
                else if (job_button.ButtonType == JobButtonTypes.UPLOAD)
                {
                    reference_uids = upload_uids;
                    reference_names = upload_names;
                    reference_type = "Upload";
                }
                else if (job_button.ButtonType == JobButtonTypes.ROUTE)
                {
                    reference_uids = route_uids;
                    reference_names = route_names;
                    reference_type = "Route";
                }
                else if (job_button.ButtonType == JobButtonTypes.REPORT)
                {
                    reference_uids = report_uids;
                    reference_names = report_names;
                    reference_type = "Report";
                }
                else if (job_button.ButtonType == JobButtonTypes.BARCODE)
                {
                    reference_uids = barcode_uids;
                    reference_names = barcode_names;
                    reference_type = "Barcode";
                }

                if (reference_uids != null)
                {
                    // The button's own Name is used as the name of the item it points to. That is
                    // why it is looked up in the name map and overwritten with the target's name.
                    var reference_uid = job_button.ReferencedUid;
                    var reference_name = job_button.Name;
                    // With no Uid, the Name is the only key. A name found in the map fills in the
                    // Uid and counts as one fix; otherwise a warning is logged and the button is
                    // left as it is.
                    if (string.IsNullOrEmpty(reference_uid))
                    {
                        // reference_names is non-null whenever reference_uids is, because each
                        // branch above sets both. The null-forgiving operator relies on that.
                        if (reference_names!.TryGetValue(reference_name, out var new_reference_uid))
                        {
                            logger.LogDebug($"Updating job button's reference Uid for {reference_type} '{reference_name}'");
                            job_button.ReferencedUid = new_reference_uid;
                            info.FixedCount++;
                        }
                        else
                        {
                            logger.LogWarning($"Can not find job button's referenced {reference_type} '{reference_name}'");
                        }
                    }
                    else
                    {
                        // With a Uid, a match makes the Uid authoritative and the Name is
                        // rewritten if it differs by more than case. For example, if Uid 'u5' maps
                        // to 'Scan Batch', a button named 'Scan batch' is unchanged and one named
                        // 'Scan' becomes 'Scan Batch'. A Uid not found in the map gets no name
                        // fallback and no log entry.
                        if (reference_uids.TryGetValue(reference_uid, out var new_reference_name))
                        {
                            if (!string.Equals(reference_name, new_reference_name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                logger.LogInformation($"Updating job button's name reference for {reference_type} '{reference_name}' to '{new_reference_name}");
                                job_button.Name = new_reference_name;
                                info.FixedCount++;
                            }
                        }
                    }
                }
            }

            // The helpers return FromInfo even when a link cannot be resolved, so unresolved links
            // show up only as warnings in the log.
            return result;
        }
        catch (Exception ex)
        {
            // The exception is passed as a value for the '{ex}' placeholder of the message
            // template, not through the exception parameter of LogError.
            logger.LogError("{ex}", ex);
            return SuccessResult.FromError<ValidateReferenceInfo>(ex);
        }
    }

    /// <summary>
    /// Resolves one NamedObjectReference against prebuilt maps and reports a FixedCount of 0 or 1.
    /// An empty reference is left alone. A Uid found in uids wins and only the Name is synced; a
    /// missing or unknown Uid falls back to looking up the Name and replacing the Uid. The
    /// reference is never edited in place; a `with` copy goes to reference_set_property, so the
    /// caller's field changes only through that callback.
    /// </summary>
    private static SuccessResult<ValidateReferenceInfo> ValidateUidRef<TModel>(string item_type, 
                                                                               Dictionary<string, string> uids, Dictionary<string, string> names,
                                                                               NamedObjectReference<TModel> reference, Action<NamedObjectReference<TModel>> reference_set_property, 
                                                                               ILogger logger)
        where TModel: class
    {
        // A failure while checking this one link is logged and returned as an error result. It is
        // not thrown, so the calling loop carries on with the next link.
        try
        {
            var result = new ValidateReferenceInfo();

            if (!reference.IsEmpty)
            {
                if (!string.IsNullOrEmpty(reference.Uid))
                {
                    // Example: Uid 'u7' maps to 'Daily Import' and the reference says 'daily
                    // import'. The case-insensitive compare treats them as equal, so nothing is
                    // written. Had the reference said 'Old Import', the setter would get a copy
                    // named 'Daily Import' and FixedCount would become 1.
                    if (uids.TryGetValue(reference.Uid, out var new_name))
                    {
                        if (!string.Equals(reference.Name, new_name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            logger.LogInformation($"Updating {item_type} name reference '{reference.Name}' to '{new_name}");
                            reference_set_property(reference with { Name = new_name });
                            result.FixedCount++;
                        }
                        // Returns early so that a Uid hit never reaches the name fallback below.
                        return SuccessResult.FromInfo(result);
                    }
                    // Not returning here lets an unknown Uid be repaired from the name. For
                    // example, Uid 'x9' is unknown and Name 'Daily Import' maps to 'u7', so the
                    // reference becomes Uid 'u7'.
                    logger.LogInformation($"Unable to find {item_type} with Uid '{reference.Uid}' attempting to use Name '{reference.Name}'");
                }
                // Need to set based on Name
                if (!string.IsNullOrEmpty(reference.Name))
                {
                    // Only the Uid is replaced. The Name keeps its own casing even when the map
                    // matched it case-insensitively.
                    if (names.TryGetValue(reference.Name, out var new_uid))
                    {
                        logger.LogDebug($"Adding {item_type} reference Uid for '{reference.Name}'");
                        reference_set_property(reference with { Uid = new_uid });
                        result.FixedCount++;
                    }
                    else
                    {
                        // An unresolved name is only logged. The reference keeps its current Uid
                        // and Name, and the result is still a success with no fixes.
                        logger.LogWarning($"Can not find referenced {item_type} '{reference.Name}'");
                    }
                }
            }

            return SuccessResult.FromInfo(result);
        }
        catch (Exception ex)
        {
            // Logged the same way as in ValidateAllReferences, as a template argument under
            // '{ex}'.
            logger.LogError("{ex}", ex);
            return SuccessResult.FromError<ValidateReferenceInfo>(ex);
        }
    }

    /// <summary>
    /// String-pair variant used for connection profile links, which are not records. It follows the
    /// same order as the generic overload, Uid first and then a Name fallback, but writes each
    /// field through its own setter. It skips the name lookup when the name equals default_name,
    /// compared case-insensitively. With no IsEmpty check, an empty uid and empty name fall through
    /// to a zero-fix success.
    /// </summary>
    private static SuccessResult<ValidateReferenceInfo> ValidateUidRef(string item_type,
                                                                       Dictionary<string, string> uids, Dictionary<string, string> names,
                                                                       string uid, string name, string default_name, 
                                                                       Action<string> uid_set_property, Action<string> name_set_property,
                                                                       ILogger logger)
    {
        try
        {
            var result = new ValidateReferenceInfo();

            if (!string.IsNullOrEmpty(uid))
            {
                if (uids.TryGetValue(uid, out var new_name))
                {
                    if (!string.Equals(name, new_name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        logger.LogInformation($"Updating {item_type} name reference '{name}' to '{new_name}");
                        // Only the name is written when the Uid resolves; uid_set_property is not
                        // called on this path.
                        name_set_property(new_name);
                        result.FixedCount++;
                    }
                    return SuccessResult.FromInfo(result);
                }
                logger.LogInformation($"Unable to find {item_type} with Uid '{uid}' attempting to use Name '{name}'");
            }
            // Need to set based on Name
            if (!string.IsNullOrEmpty(name))
            {
                if (!name.Equals(default_name, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (names.TryGetValue(name, out var new_uid))
                    {
                        logger.LogDebug($"Adding {item_type} reference Uid for '{name}'");
                        // Only the Uid is written when the name resolves; the name keeps its
                        // casing.
                        uid_set_property(new_uid);
                        result.FixedCount++;
                    }
                    else
                    {
                        logger.LogWarning($"Can not find referenced {item_type} '{name}'");
                    }
                }
            }

            return SuccessResult.FromInfo(result);
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return SuccessResult.FromError<ValidateReferenceInfo>(ex);
        }
    }

    /// <summary>
    /// List variant: walks references by index and replaces changed entries with `with` copies in
    /// the same list. Unlike the single overload, an entry whose Uid is set but not found is left
    /// as it is, since the name lookup sits in an else branch reached only when the Uid is empty.
    /// FixedCount rises by at most one per list. A null or empty list returns a zero-fix success
    /// without calling the setter.
    /// </summary>
    private static SuccessResult<ValidateReferenceInfo> ValidateUidRefs<TModel>(string item_type,
                                                                                Dictionary<string, string> lookup_uids, Dictionary<string, string> lookup_names,
                                                                                List<NamedObjectReference<TModel>>? references, Action<List<NamedObjectReference<TModel>>> references_set_property,
                                                                                ILogger logger)
    {
        try
        {
            var result = new ValidateReferenceInfo();

            // count is taken once up front. The loop only replaces entries, so the list length
            // does not change while iterating.
            var count = references?.Count ?? 0;
            if (count > 0) 
            {
                var item_changed = false;
                for (var n = 0; n < count; n++)
                {
                    var reference = references![n];
                    if (!string.IsNullOrEmpty(reference.Uid))
                    {
                        if (lookup_uids.TryGetValue(reference.Uid, out var new_name))
                        {
                            if (!string.Equals(reference.Name, new_name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                logger.LogInformation($"Updating {item_type} name reference '{reference.Name}' to '{new_name}");
                                // Writing back into references[n] changes the list that was passed
                                // in, and the setter below then receives that same list object.
                                references[n] = reference with { Name = new_name };
                                item_changed = true;
                            }
                        }
                    }
                    // Need to set based on Name
                    else if (!string.IsNullOrEmpty(reference.Name))
                    {
                        if (lookup_names.TryGetValue(reference.Name, out var new_uid))
                        {
                            logger.LogDebug($"Adding {item_type} reference Uid for '{reference.Name}'");
                            references[n] = reference with { Uid = new_uid };
                            item_changed = true;
                        }
                        else
                        {
                            logger.LogWarning($"Can not find referenced {item_type} '{reference.Name}'");
                        }
                    }
                }
                // The setter is called only when at least one entry changed, so an unchanged list
                // is never reassigned.
                if (item_changed)
                {
                    references_set_property(references!);
                    // Counts one fix per changed list, not per entry: three entries with two
                    // repaired still add 1.
                    result.FixedCount++;
                }
            }
            return SuccessResult.FromInfo(result);
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return SuccessResult.FromError<ValidateReferenceInfo>(ex);
        }
    }

    /// <summary>
    /// Checks one connection profile against app_config directly, without prebuilt maps. Only
    /// COMPOUND profiles have an AliasOf link, so every other type returns true without any lookup.
    /// </summary>
    public static bool ValidateNameReferencesOnConnectionProfile(ApplicationConfiguration app_config, ConnectionProfileConfiguration connection_profile, ILogger logger)
    {
        if (connection_profile.Type == ConnectionTypes.COMPOUND)
        {
            return ValidateConnectionProfileNameReference(app_config, connection_profile.AliasOf,
                                                          reference => connection_profile.AliasOf = reference,
                                                          logger);
        }
        return true;
    }

    /// <summary>
    /// Checks each link on one job and returns false if any non-empty link names no existing item.
    /// `&amp;=` on bool does not short-circuit, so every check runs and applies its fixes even
    /// after an earlier one has failed.
    /// </summary>
    public static bool ValidateNameReferencesOnJob(ApplicationConfiguration app_config, JobConfiguration job, ILogger logger)
    {
        bool success = true;

        success &= ValidateKfiNameReference(app_config, job.Kfi,
                                            reference => job.Kfi = reference,
                                            logger);
        success &= ValidateKfiNameReference(app_config, job.DefaultKfi,
                                            reference => job.DefaultKfi = reference,
                                            logger);
        success &= ValidateUploadNameReference(app_config, job.Upload,
                                               reference => job.Upload = reference,
                                               logger);
        success &= ValidateJobNameReference(app_config, job.CascadedJob,
                                            reference => job.CascadedJob = reference,
                                            logger);
        success &= ValidateReportNameReference(app_config, job.AuditReport,
                                               reference => job.AuditReport = reference,
                                               logger);
        // A '_Default' template is kept without a Uid. Any existing Uid is cleared through a
        // `with` copy, the name is never looked up, and this branch adds no failure to success.
        if (job.EdrmsBarcodePrintTemplate.Name == "_Default")
        {
            if (job.EdrmsBarcodePrintTemplate.Uid != string.Empty)
            {
                job.EdrmsBarcodePrintTemplate = job.EdrmsBarcodePrintTemplate with { Uid = string.Empty };
            }
        }
        else
        {
            success &= ValidateBarcodeNameReference(app_config, job.EdrmsBarcodePrintTemplate,
                                                    reference => job.EdrmsBarcodePrintTemplate = reference,
                                                    logger);
        }
        // AvailableKfis goes through the list helper, which reports false if any single entry
        // cannot be found.
        success &= ValidateKfiNamesReference(app_config, job.AvailableKfis,
                                             items => job.AvailableKfis = items,
                                             logger);

        return success;
    }

    /// <summary>
    /// Same pattern for a KFI: the first check seeds success and each later one is ANDed in, so all
    /// four checks run regardless of earlier failures.
    /// </summary>
    public static bool ValidateNameReferencesOnKfi(ApplicationConfiguration app_config, KfiConfiguration kfi, ILogger logger)
    {
        var success =  ValidateKfiNameReference(app_config, kfi.Kfi2,
                                                reference => kfi.Kfi2 = reference,
                                                logger);
        success &= ValidateUploadNameReference(app_config, kfi.Upload,
                                               reference => kfi.Upload = reference,
                                               logger);
        success &= ValidateJobNamesReference(app_config, kfi.DataExceptionJobs,
                                             items => kfi.DataExceptionJobs = items,
                                             logger);
        success &= ValidateJobNamesReference(app_config, kfi.RegoExceptionJobs,
                                             items => kfi.RegoExceptionJobs = items,
                                             logger);
        return success;
    }

    /// <summary>
    /// Checks an upload's source KFI and chained upload, returning true only if each is empty or
    /// resolves.
    /// </summary>
    public static bool ValidateNameReferencesOnUpload(ApplicationConfiguration app_config, UploadConfiguration upload, ILogger logger)
    {
        var success = ValidateKfiNameReference(app_config, upload.SourceKfi,
                                               reference => upload.SourceKfi = reference,
                                               logger);
        success &= ValidateUploadNameReference(app_config, upload.ChainToUpload,
                                               reference => upload.ChainToUpload = reference,
                                               logger);
        return success;
    }

    /// <summary>
    /// Checks a route's KFI, upload, cascaded route and recognition route list, running all four
    /// and ANDing their results.
    /// </summary>
    public static bool ValidateNameReferencesOnRoute(ApplicationConfiguration app_config, RouteConfiguration route, ILogger logger)
    {
        var success = ValidateKfiNameReference(app_config, route.Kfi,
                                               reference => route.Kfi = reference,
                                               logger);
        success &= ValidateUploadNameReference(app_config, route.Upload,
                                               reference => route.Upload = reference,
                                               logger);
        success &= ValidateRouteNameReference(app_config, route.CascadedRoute,
                                              reference => route.CascadedRoute = reference,
                                              logger);
        success &= ValidateRouteNamesReference(app_config, route.RecognitionRoutes,
                                              items => route.RecognitionRoutes = items,
                                              logger);
        return success;
    }

    /// <summary>
    /// Reports keep their target in JobOrRouteName and JobOrRouteUid, so those fields are wrapped
    /// in a temporary reference, validated, and copied back only if the helper replaced the
    /// reference. The bool returned is the helper's success flag, not whether anything changed.
    /// </summary>
    public static bool ValidateNameReferencesOnReport(ApplicationConfiguration app_config, ReportConfiguration report, ILogger logger)
    {
        // With the exact name '(All)' there is nothing to resolve. Any Uid stored beside it is
        // cleared and true is returned.
        if (report.JobOrRouteName == "(All)")
        {
            if (!string.IsNullOrEmpty(report.JobOrRouteUid))
            {
                report.JobOrRouteUid = string.Empty;
            }
            return true;
        }
        if (report.isForJob)
        {
            var job_reference = new NamedObjectReference<JobConfiguration>()
            {
                Name = report.JobOrRouteName,
                Uid = report.JobOrRouteUid,
            };
            var old_job_reference = job_reference;
            var changed = ValidateJobNameReference(app_config, job_reference,
                                                   reference => job_reference = reference,
                                                   logger);
            // The helper may call the setter twice, for the Uid and then the Name. The local ends
            // up holding the last copy, which carries both fixes.
            if (job_reference != old_job_reference)
            {
                report.JobOrRouteName = job_reference.Name;
                report.JobOrRouteUid = job_reference.Uid;
            }
            return changed;
        }

        var route_reference = new NamedObjectReference<RouteConfiguration>()
        {
            Name = report.JobOrRouteName,
            Uid = report.JobOrRouteUid,
        };
        var old_route_reference = route_reference;
        var changed1 = ValidateRouteNameReference(app_config, route_reference,
                                                  reference => route_reference = reference,
                                                  logger);
        if (route_reference != old_route_reference)
        {
            report.JobOrRouteName = route_reference.Name;
            report.JobOrRouteUid = route_reference.Uid;
        }
        return changed1;
    }

    /// <summary>
    /// Resolves one connection profile reference by looking the item up in app_config, preferring
    /// the item found by Uid when it differs from the one found by Name. On a hit, Uid and Name are
    /// both copied from the stored item. On a miss it returns false and leaves the reference
    /// unchanged. An empty reference returns true.
    /// </summary>
    public static bool ValidateConnectionProfileNameReference(ApplicationConfiguration app_config, NamedObjectReference<ConnectionProfileConfiguration> reference, Action<NamedObjectReference<ConnectionProfileConfiguration>> reference_set_property, ILogger logger)
    {
        if (!reference.IsEmpty)
        {
            // The name lookup runs first and is kept as the fallback. Example: the reference is
            // Name 'A', Uid 'u2', and item 'A' has Uid 'u1', so 'u2' is looked up. If 'u2' is item
            // 'B', the reference becomes B/u2; if 'u2' is unknown, it stays on 'A' and its Uid
            // becomes 'u1'.
            var object_configuration = app_config.ConnectionProfiles.ItemOrNullByName(reference.Name);
            if (!string.IsNullOrEmpty(reference.Uid))
            {
                // This compare ignores case, so 'U1' against 'u1' skips the Uid lookup. The
                // ordinal compare below still sees them as different and rewrites the Uid to the
                // stored 'u1'.
                if (!string.Equals(object_configuration?.Meta.Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase))
                {
                    object_configuration = app_config.ConnectionProfiles.ItemOrNullByUid(reference.Uid) ?? object_configuration;
                }
            }
            if (object_configuration != null)
            {
                if (!string.Equals(object_configuration.Meta.Uid, reference.Uid ?? string.Empty))
                {
                    logger.LogWarning($"Updating connection profile uid reference '{reference.Uid}' to '{object_configuration.Meta.Uid}'");
                    // reference is reassigned before the name check so that the Name copy below is
                    // built on top of the new Uid. The setter is called once per changed field,
                    // and its last call carries both fixes.
                    reference = reference with { Uid = object_configuration.Meta.Uid ?? string.Empty };
                    reference_set_property(reference);
                }

                if (!string.Equals(object_configuration.Name ?? string.Empty, reference.Name ?? string.Empty))
                {
                    logger.LogWarning($"Updating connection profile name reference '{reference.Name}' to '{object_configuration.Name}'");
                    reference = reference with { Name = object_configuration.Name ?? string.Empty };
                    reference_set_property(reference);
                }

                return true;
            }
            // Nothing matched by Name or by Uid, so the caller's reference is left unchanged.
            return false;
        }
        return true;
    }

    /// <summary>
    /// Job counterpart of ValidateConnectionProfileNameReference. It finds the job by Name, prefers
    /// the Uid match when the two disagree, and then copies Uid and Name from the stored job. It
    /// returns false only when a non-empty reference matches nothing.
    /// </summary>
    private static bool ValidateJobNameReference(ApplicationConfiguration app_config, NamedObjectReference<JobConfiguration> reference, Action<NamedObjectReference<JobConfiguration>> reference_set_property, ILogger logger)
    {
        if (!reference.IsEmpty)
        {
            var object_configuration = app_config.Jobs.ItemOrNullByName(reference.Name);
            if (!string.IsNullOrEmpty(reference.Uid))
            {
                if (!string.Equals(object_configuration?.Meta.Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase))
                {
                    object_configuration = app_config.Jobs.ItemOrNullByUid(reference.Uid) ?? object_configuration;
                }
            }
            if (object_configuration != null)
            {
                if (!string.Equals(object_configuration.Meta.Uid, reference.Uid))
                {
                    logger.LogWarning($"Updating job uid reference '{reference.Uid}' to '{object_configuration.Meta.Uid}'");
                    reference = reference with { Uid = object_configuration.Meta.Uid };
                    reference_set_property(reference);
                }

                if (!string.Equals(object_configuration.Name ?? string.Empty, reference.Name ?? string.Empty))
                {
                    logger.LogWarning($"Updating job name reference '{reference.Name}' to '{object_configuration.Name}'");
                    reference = reference with { Name = object_configuration.Name ?? string.Empty };
                    reference_set_property(reference);
                }

                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// List form for job links: each entry is resolved like a single job reference, but fixes are
    /// written into the list by index and the setter is called once at the end if anything changed.
    /// A null or empty list returns true. An entry that matches nothing makes the method return
    /// false, while the loop still goes on to fix the remaining entries.
    /// </summary>
    private static bool ValidateJobNamesReference(ApplicationConfiguration app_config, List<NamedObjectReference<JobConfiguration>> references, Action<List<NamedObjectReference<JobConfiguration>>> references_set_property, ILogger logger)
    {
        var count = references?.Count ?? 0;
        if (count == 0)
        {
            return true;
        }

        var list_changed = false;
        var success_so_far = true;

        for (var n = 0; n < count; n++)
        {
            var reference = references![n];
            // Unlike the single-reference form, entries are not tested with IsEmpty; every entry
            // goes through the name lookup.
            var object_configuration = app_config.Jobs.ItemOrNullByName(reference.Name);
            if (!string.IsNullOrEmpty(reference.Uid))
            {
                if (!string.Equals(object_configuration?.Meta.Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase))
                {
                    object_configuration = app_config.Jobs.ItemOrNullByUid(reference.Uid) ?? object_configuration;
                }
            }
            if (object_configuration != null)
            {
                if (!string.Equals(object_configuration.Meta.Uid ?? string.Empty, reference.Uid ?? string.Empty))
                {
                    logger.LogWarning($"Updating job uid reference '{reference.Uid}' to '{object_configuration.Meta.Uid}'");
                    // Each `with` starts from references[n], not the original reference. When both
                    // fields change, the Name fix is therefore applied on top of the Uid fix
                    // instead of discarding it.
                    references[n] = references[n] with { Uid = object_configuration.Meta.Uid ?? string.Empty };
                    list_changed = true;
                }

                if (!string.Equals(object_configuration.Name ?? string.Empty, reference.Name ?? string.Empty))
                {
                    logger.LogWarning($"Updating job name reference '{reference.Name}' to '{object_configuration.Name}'");
                    references[n] = references[n] with { Name = object_configuration.Name ?? string.Empty };
                    list_changed = true;
                }
            }
            else
            {
                // success_so_far is never set back to true, so one unresolved entry decides the
                // return value.
                success_so_far = false;
            }
        }
        if (list_changed)
        {
            references_set_property(references!);
        }

        return success_so_far;
    }

    /// <summary>
    /// KFI counterpart of the single-reference repair, run against app_config.Kfis with the same
    /// order of lookups and the same return rules.
    /// </summary>
    private static bool ValidateKfiNameReference(ApplicationConfiguration app_config, NamedObjectReference<KfiConfiguration> reference, Action<NamedObjectReference<KfiConfiguration>> reference_set_property, ILogger logger)
    {
        if (!reference.IsEmpty)
        {
            var object_configuration = app_config.Kfis.ItemOrNullByName(reference.Name);
            if (!string.IsNullOrEmpty(reference.Uid))
            {
                if (!string.Equals(object_configuration?.Meta.Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase))
                {
                    object_configuration = app_config.Kfis.ItemOrNullByUid(reference.Uid) ?? object_configuration;
                }
            }
            if (object_configuration != null)
            {
                if (!string.Equals(object_configuration.Meta.Uid, reference.Uid))
                {
                    logger.LogWarning($"Updating kfi uid reference '{reference.Uid}' to '{object_configuration.Meta.Uid}'");
                    reference = reference with { Uid = object_configuration.Meta.Uid ?? string.Empty };
                    reference_set_property(reference);
                }

                if (!string.Equals(object_configuration.Name ?? string.Empty, reference.Name ?? string.Empty))
                {
                    logger.LogWarning($"Updating kfi name reference '{reference.Name}' to '{object_configuration.Name}'");
                    reference = reference with { Name = object_configuration.Name ?? string.Empty };
                    reference_set_property(reference);
                }
                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// KFI list counterpart of ValidateJobNamesReference, with the same per-entry rules and a
    /// single setter call at the end.
    /// </summary>
    private static bool ValidateKfiNamesReference(ApplicationConfiguration app_config, List<NamedObjectReference<KfiConfiguration>> references, Action<List<NamedObjectReference<KfiConfiguration>>> references_set_property, ILogger logger)
    {
        var count = references?.Count ?? 0;
        if (count == 0)
        {
            return true;
        }

        var list_changed = false;
        var success_so_far = true;

        for (var n = 0; n < count; n++)
        {
            var reference = references![n];
            var object_configuration = app_config.Kfis.ItemOrNullByName(reference.Name);
            if (!string.IsNullOrEmpty(reference.Uid))
            {
                if (!string.Equals(object_configuration?.Meta.Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase))
                {
                    object_configuration = app_config.Kfis.ItemOrNullByUid(reference.Uid) ?? object_configuration;
                }
            }
            if (object_configuration != null)
            {
                if (!string.Equals(object_configuration.Meta.Uid ?? string.Empty, reference.Uid ?? string.Empty))
                {
                    logger.LogWarning($"Updating kfi uid reference '{reference.Uid}' to '{object_configuration.Meta.Uid}'");
                    references[n] = references[n] with { Uid = object_configuration.Meta.Uid ?? string.Empty };
                    list_changed = true;
                }

                if (!string.Equals(object_configuration.Name ?? string.Empty, reference.Name ?? string.Empty))
                {
                    logger.LogWarning($"Updating kfi name reference '{reference.Name}' to '{object_configuration.Name}'");
                    references[n] = references[n] with { Name = object_configuration.Name ?? string.Empty };
                    list_changed = true;
                }
            }
            else
            {
                success_so_far = false;
            }
        }
        if (list_changed)
        {
            references_set_property(references!);
        }

        return success_so_far;
    }

    /// <summary>
    /// Upload counterpart of the single-reference repair, run against app_config.Uploads.
    /// </summary>
    private static bool ValidateUploadNameReference(ApplicationConfiguration app_config, NamedObjectReference<UploadConfiguration> reference, Action<NamedObjectReference<UploadConfiguration>> reference_set_property, ILogger logger)
    {
        if (!reference.IsEmpty)
        {
            var object_configuration = app_config.Uploads.ItemOrNullByName(reference.Name);
            if (!string.IsNullOrEmpty(reference.Uid))
            {
                if (!string.Equals(object_configuration?.Meta.Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase))
                {
                    object_configuration = app_config.Uploads.ItemOrNullByUid(reference.Uid) ?? object_configuration;
                }
            }
            if (object_configuration != null)
            {
                if (!string.Equals(object_configuration.Meta.Uid, reference.Uid))
                {
                    logger.LogWarning($"Updating upload uid reference '{reference.Uid}' to '{object_configuration.Meta.Uid}'");
                    reference = reference with { Uid = object_configuration.Meta.Uid ?? string.Empty };
                    reference_set_property(reference);
                }

                if (!string.Equals(object_configuration.Name ?? string.Empty, reference.Name ?? string.Empty))
                {
                    logger.LogWarning($"Updating upload name reference '{reference.Name}' to '{object_configuration.Name}'");
                    reference = reference with { Name = object_configuration.Name ?? string.Empty };
                    reference_set_property(reference);
                }
                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Route counterpart of the single-reference repair, run against app_config.Routes.
    /// </summary>
    private static bool ValidateRouteNameReference(ApplicationConfiguration app_config, NamedObjectReference<RouteConfiguration> reference, Action<NamedObjectReference<RouteConfiguration>> reference_set_property, ILogger logger)
    {
        if (!reference.IsEmpty)
        {
            var object_configuration = app_config.Routes.ItemOrNullByName(reference.Name);
            if (!string.IsNullOrEmpty(reference.Uid))
            {
                if (!string.Equals(object_configuration?.Meta.Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase))
                {
                    object_configuration = app_config.Routes.ItemOrNullByUid(reference.Uid) ?? object_configuration;
                }
            }
            if (object_configuration != null)
            {
                if (!string.Equals(object_configuration.Meta.Uid, reference.Uid))
                {
                    logger.LogWarning($"Updating route uid reference '{reference.Uid}' to '{object_configuration.Meta.Uid}'");
                    reference = reference with { Uid = object_configuration.Meta.Uid };
                    reference_set_property(reference);
                }

                if (!string.Equals(object_configuration.Name ?? string.Empty, reference.Name ?? string.Empty))
                {
                    logger.LogWarning($"Updating route name reference '{reference.Name}' to '{object_configuration.Name}'");
                    reference = reference with { Name = object_configuration.Name ?? string.Empty };
                    reference_set_property(reference);
                }

                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Route list counterpart of ValidateJobNamesReference, with the same per-entry rules and a
    /// single setter call at the end.
    /// </summary>
    private static bool ValidateRouteNamesReference(ApplicationConfiguration app_config, List<NamedObjectReference<RouteConfiguration>> references, Action<List<NamedObjectReference<RouteConfiguration>>> references_set_property, ILogger logger)
    {
        var count = references.Count;
        if (count == 0)
        {
            return true;
        }

        var list_changed = false;
        var success_so_far = true;

        for (var n = 0; n < count; n++)
        {
            var reference = references![n];
            var object_configuration = app_config.Routes.ItemOrNullByName(reference.Name);
            if (!string.IsNullOrEmpty(reference.Uid))
            {
                if (!string.Equals(object_configuration?.Meta.Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase))
                {
                    object_configuration = app_config.Routes.ItemOrNullByUid(reference.Uid) ?? object_configuration;
                }
            }
            if (object_configuration != null)
            {
                if (!string.Equals(object_configuration.Meta.Uid ?? string.Empty, reference.Uid ?? string.Empty))
                {
                    logger.LogWarning($"Updating route uid reference '{reference.Uid}' to '{object_configuration.Meta.Uid}'");
                    references[n] = references[n] with { Uid = object_configuration.Meta.Uid ?? string.Empty };
                    list_changed = true;
                }

                if (!string.Equals(object_configuration.Name ?? string.Empty, reference.Name ?? string.Empty))
                {
                    logger.LogWarning($"Updating route name reference '{reference.Name}' to '{object_configuration.Name}'");
                    references[n] = references[n] with { Name = object_configuration.Name ?? string.Empty };
                    list_changed = true;
                }
            }
            else
            {
                success_so_far = false;
            }
        }
        if (list_changed)
        {
            references_set_property(references);
        }

        return success_so_far;
    }

    /// <summary>
    /// Report counterpart, run against app_config.Reports. Uids are compared with null folded to
    /// empty, so a null and an empty Uid count as equal.
    /// </summary>
    private static bool ValidateReportNameReference(ApplicationConfiguration app_config, NamedObjectReference<ReportConfiguration> reference, Action<NamedObjectReference<ReportConfiguration>> reference_set_property, ILogger logger)
    {
        if (!reference.IsEmpty)
        {
            var object_configuration = app_config.Reports.ItemOrNullByName(reference.Name);
            if (!string.IsNullOrEmpty(reference.Uid))
            {
                if (!string.Equals(object_configuration?.Meta.Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase))
                {
                    object_configuration = app_config.Reports.ItemOrNullByUid(reference.Uid) ?? object_configuration;
                }
            }
            if (object_configuration != null)
            {
                if (!string.Equals(object_configuration.Meta.Uid ?? string.Empty, reference.Uid ?? string.Empty))
                {
                    logger.LogWarning($"Updating report uid reference '{reference.Uid}' to '{object_configuration.Meta.Uid}'");
                    reference = reference with { Uid = object_configuration.Meta.Uid ?? string.Empty };
                    reference_set_property(reference);
                }

                if (!string.Equals(object_configuration.Name ?? string.Empty, reference.Name ?? string.Empty))
                {
                    logger.LogWarning($"Updating report name reference '{reference.Name}' to '{object_configuration.Name}'");
                    reference = reference with { Name = object_configuration.Name ?? string.Empty };
                    reference_set_property(reference);
                }

                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Barcode template counterpart, run against app_config.BarcodePrintTemplates. The '_Default'
    /// case is handled by the caller before this is reached, so this method has no special case for
    /// it.
    /// </summary>
    private static bool ValidateBarcodeNameReference(ApplicationConfiguration app_config, NamedObjectReference<BarcodePrintTemplateConfiguration> reference, Action<NamedObjectReference<BarcodePrintTemplateConfiguration>> reference_set_property, ILogger logger)
    {
        if (!reference.IsEmpty)
        {
            var object_configuration = app_config.BarcodePrintTemplates.ItemOrNullByName(reference.Name);
            if (!string.IsNullOrEmpty(reference.Uid))
            {
                if (!string.Equals(object_configuration?.Meta.Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase))
                {
                    object_configuration = app_config.BarcodePrintTemplates.ItemOrNullByUid(reference.Uid) ?? object_configuration;
                }
            }
            if (object_configuration != null)
            {
                if (!string.Equals(object_configuration.Meta.Uid ?? string.Empty, reference.Uid ?? string.Empty))
                {
                    logger.LogWarning($"Updating barcode uid reference '{reference.Uid}' to '{object_configuration.Meta.Uid}'");
                    reference = reference with { Uid = object_configuration.Meta.Uid ?? string.Empty };
                    reference_set_property(reference);
                }

                if (!string.Equals(object_configuration.Name ?? string.Empty, reference.Name ?? string.Empty))
                {
                    logger.LogWarning($"Updating barcode name reference '{reference.Name}' to '{object_configuration.Name}'");
                    reference = reference with { Name = object_configuration.Name ?? string.Empty };
                    reference_set_property(reference);
                }
                return true;
            }
            return false;
        }
        return true;
    }
}
