/*
 * Keeps clones of the KFI configurations that are in use, meaning those whose UIDs come from the
 * dependency graph manager, the open sessions or the current KFI context, and later compares them
 * against a newly saved collection. SnapshotInUseKfis must run before PublishInUseKfiChanges,
 * because publishing only looks at KFIs already in the snapshot. A changed KFI has its dependency
 * graph entry invalidated, and its session and active-context fields are rebuilt. Rebuilding uses
 * a map of leading fields that stayed the same. A KFI missing from the new collection is
 * invalidated, dropped from the snapshot and removed from sessions.
 */
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Extensions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Settings;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Kfis.Relationships;
using PriraTor.Kfis.Session;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Kfis;

public class KfiSettingsChangePropagator {
    private readonly KfiSessions _sessions;
    /// <summary>
    /// Holds the cloned configurations between calls; entries are replaced after each publish, so
    /// every comparison runs against the last published settings.
    /// </summary>
    private readonly PrimaryConfigurationCollection<KfiConfiguration> _inUseKfisSnapshot;
    private readonly IConnectorsManager _connectorsManager;
    private readonly DependencyGraphManager _dependencyGraphManager;
    private readonly Core.Kfis.Contexts.KfiContext _kfiContext;
    private readonly ILogger _logger;

    /// <summary>
    /// Sessions and context are optional; when null, the session and active-document steps below
    /// are skipped.
    /// </summary>
    public KfiSettingsChangePropagator(IConnectorsManager connectors_manager, DependencyGraphManager dependency_graph_manager, ILogger logger, KfiSessions sessions = null, Core.Kfis.Contexts.KfiContext kfi_context = null) {
        _inUseKfisSnapshot      = new PrimaryConfigurationCollection<KfiConfiguration>();
        _connectorsManager      = connectors_manager;
        _dependencyGraphManager = dependency_graph_manager;
        _logger                 = logger;
        _sessions               = sessions;
        _kfiContext             = kfi_context;
    }

    public void SnapshotInUseKfis(PrimaryConfigurationCollection<KfiConfiguration> kfis) {

        //---------------------------------------------------------------------
        // It is assumed that when this method is called settings are valid
        // i.e. not in the process of being edited in designer
        //---------------------------------------------------------------------

        _logger.LogInformation("Taking snapshot of in-use KFIs");

        // The set compares with current-culture, case-insensitive rules, so a UID that differs
        // only in letter case from one already present is not added again.
        HashSet<string> in_use_uids = _dependencyGraphManager.KfiUids.ToHashSet(StringComparer.CurrentCultureIgnoreCase);

        if (_sessions != null) {
            foreach (Guid uid in _sessions.Uids) {
                // Guid.ToString() uses the hyphenated "D" format; the case-insensitive set matches
                // it against UID strings in either case.
                in_use_uids.Add(uid.ToString());
            }
        }

        if (_kfiContext?.KfiConfiguration != null) {
            in_use_uids.Add(_kfiContext.KfiConfiguration.Meta.Uid);
        }

        // UIDs with no match in the given collection are skipped, so only KFIs that exist now are
        // snapshotted.
        foreach (string uid in in_use_uids.Distinct(StringComparer.CurrentCultureIgnoreCase)) {
            if (kfis.TryGetByUid(uid, out var kfi)) {
                _inUseKfisSnapshot.Add(kfi.DeepClone());
            }
        }
    }

    public void PublishInUseKfiChanges(PrimaryConfigurationCollection<KfiConfiguration> kfis) {

        //---------------------------------------------------------------------
        // It is assumed that when this method is called settings are valid
        // i.e. not in the process of being edited in designer
        //---------------------------------------------------------------------

        _logger.LogInformation("Publishing changes for in-use KFIs");

        // Iterates a copy because the loop removes and adds snapshot entries.
        foreach (var kfi in _inUseKfisSnapshot.ToArray()) {
            // The per-KFI try lets one failing KFI be logged without stopping the others.
            try {
                // check if still exists so that we can detect deleted KFIs
                if (kfis.TryGetByUid(kfi.Meta.Uid, out var modified_kfi)) {

                    // KfiSettingsHaveChanged also returns false when comparison throws, so such a
                    // KFI keeps its old snapshot entry.
                    if (KfiSettingsHaveChanged(kfi, modified_kfi)) {
                        PublishKfiChanges(kfi, modified_kfi);
                        // The snapshot entry is replaced after changes are published, so later
                        // calls compare against the last published settings.
                        _inUseKfisSnapshot.Remove(kfi);
                        _inUseKfisSnapshot.Add(modified_kfi.DeepClone());
                    }

                } else {
                    // Not found in the new collection means the KFI was deleted.
                    _dependencyGraphManager.Invalidate(kfi);

                    _inUseKfisSnapshot.Remove(kfi);

                    if (_sessions != null) {
                        // Guid.Parse throws on a UID that is not a GUID; the catch below logs it
                        // after the snapshot entry has already been removed.
                        var uid = Guid.Parse(kfi.Meta.Uid);
                        _sessions.Remove(uid);
                    }
                }
            } catch (Exception ex) {
                _logger.LogError("{ex}", ex);
            }
        }
    }

    /// <summary>
    /// Errors are logged and swallowed here, so the caller still replaces the snapshot entry even
    /// if publishing stopped partway.
    /// </summary>
    private void PublishKfiChanges(KfiConfiguration kfi_snapshot, KfiConfiguration modified_kfi) {
        try {

            _logger.LogInformation("Publishing changes to KFI '" + kfi_snapshot.Name + "'");

            _dependencyGraphManager.Invalidate(kfi_snapshot);

            Guid original_uid = Guid.Parse(kfi_snapshot.Meta.Uid);

            // One map serves both the session rebuild and the context state rebuild.
            var new_to_old_field_map = BuildNewToOldFieldMap(kfi_snapshot, modified_kfi);

            if (_sessions?.Contains(original_uid) ?? false) {
                _sessions[original_uid].RebuildFields(modified_kfi, new_to_old_field_map);
            }

            // Comparing parsed GUIDs makes the match independent of UID letter case.
            if (_kfiContext != null && (Guid.Parse(_kfiContext.KfiConfiguration.Meta.Uid)) == original_uid) {

                // The warning is raised before the context switches over to the modified
                // configuration.
                NotifyActiveDocumentKfiWasModified(modified_kfi, _kfiContext.EventNotifier);

                // Order matters: the configuration is replaced first, the dependency graph is
                // rebuilt from it, then the state is remapped with the old-index map, and finally
                // the context's own fields are rebuilt.
                _kfiContext.KfiConfiguration = modified_kfi;

                _kfiContext.DependencyGraph = _dependencyGraphManager.BuildFromKfi(modified_kfi, _connectorsManager, _logger);

                _kfiContext.State.RebuildFields(modified_kfi, new_to_old_field_map);

                _kfiContext.RebuildFields(modified_kfi);

                // Keeps the index in range after fields were removed, e.g. index 4 with 3 fields
                // left becomes 2; with no fields it becomes -1.
                if (_kfiContext.CurrentFieldIndex >= _kfiContext.Fields.Count) {
                    _kfiContext.CurrentFieldIndex = _kfiContext.Fields.Count - 1;
                }

                // A null view manager skips the reload.
                _kfiContext.ViewManager?.ReloadFields();
            }
        } catch (Exception ex) {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Builds a new dictionary on each call; the named members of these three types are left out of
    /// every comparison in this class.
    /// </summary>
    private static Dictionary<Type, HashSet<string>> GetTypeMemberIgnoresForDesignerProperties() {
        return new Dictionary<Type, HashSet<string>>{
            {typeof(KfiConfiguration), ["LastKfiRuleTab"]},
            {typeof(KfiFieldConfiguration), ["ViewerPreviousZoom"]},
            {typeof(DiscoveryProfileConfiguration), ["TargetWordInstanceNumberDesign"]}
        };
    }

    /// <summary>
    /// CompareModels returns null when the models match and otherwise a path to a differing member;
    /// that path is logged and gives true.
    /// </summary>
    private bool KfiSettingsHaveChanged(KfiConfiguration kfi, KfiConfiguration compare_to) {
        try {
            _logger.LogInformation($"Checking if KFI'{kfi.Name}' (Uid={kfi.Meta.Uid}) has uncommitted changes");

            var compare_options = new SettingsModelComparerOptions {TreatNullsAsEmpty = true, IgnoreTypeMembers = GetTypeMemberIgnoresForDesignerProperties()
                                                                   };

            var modified_member_path = SettingsModelComparer.CompareModels(compare_options, kfi, compare_to);

            if (modified_member_path != null) {
                _logger.LogInformation("Found modified setting: " + modified_member_path.Value);
                return true;
            }
        } catch (Exception ex) {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// The map links leading fields that are identical at the same index, stopping at the first
    /// difference or at the end of the modified list. Example: originally 5 fields, modified 6 with
    /// the third changed gives {0→0, 1→1}. A field inserted at the front usually yields an empty
    /// map. Keys always equal values.
    /// </summary>
    private Dictionary<int, int> BuildNewToOldFieldMap(KfiConfiguration original_kfi, KfiConfiguration modified_kfi) {

        //---------------------------------------------------------------------
        // Determine if any fields were inserted or deleted prior to the
        // fields that were modified. This information will be used so the
        // field comparison can align modified fields with previously selected
        // fields.
        //
        // If we do not know what the index mapping is for original fields
        // to modified fields then there is no way to allow modified fields
        // to retain user selections made prior to the modified fields and
        // the system might have problems.
        //---------------------------------------------------------------------

        Dictionary<int, int> new_to_old_map = new Dictionary<int, int>();

        SettingsModelComparerOptions compare_options = new SettingsModelComparerOptions {
            TreatNullsAsEmpty = true,
            IgnoreTypeMembers = GetTypeMemberIgnoresForDesignerProperties()
        };

        for (int i = 0; i < original_kfi.Fields.Count; i++) {
            if (i < modified_kfi.Fields.Count) {
                // we have a potential match
                var original_field = original_kfi.Fields[i];
                var modified_field = modified_kfi.Fields[i];

                var field_has_changed = SettingsModelComparer.CompareModels(compare_options, original_field, modified_field);

                if (field_has_changed == null) {
                    new_to_old_map.Add(i, i);
                } else {
                    // The logged field number is 1-based.
                    _logger.LogInformation($"Field #{i + 1} was modified, retaining current values upto this field");
                    break;
                }
            } else {
                // Cannot retain these fields, no matching modified fields to re-use field values
                break;
            }
        }

        return new_to_old_map;
    }

    /// <summary>
    /// Raises a warning naming the modified KFI, with the application name passed as the event's
    /// source.
    /// </summary>
    private static void NotifyActiveDocumentKfiWasModified(KfiConfiguration kfi, IEventNotifier event_notifier) {
        const string NOTIFICATION_MESSAGE = "Detected one or more settings changes to the current KFI '{0}'. " +
                                            "These changes might not be applied until profiling is restarted on the current" +
                                            " document.";

        event_notifier.NotifyWarning(new NotificationEvent(string.Format(NOTIFICATION_MESSAGE, kfi.Name), ApplicationInstance.ApplicationInfo.ApplicationName));
    }
}
