/*
 * Builds, and caches per KFI Uid, a graph of which fields in a KFI configuration refer to which
 * other fields, and through which feature. BuildFromKfi walks every field once and collects
 * zero-based target indexes from these sources: previous-value links, placeholders in custom
 * extract, ODBC lookup, connector or plugin browse and validation settings, automation actions and
 * the tooltip. When several features point at the same target, their source flags are merged. A
 * second pass then writes the reverse links into each target node. GetOrAdd builds a graph only on
 * a cache miss, so a changed KFI keeps its stale graph until Invalidate or Clear is called.
 */
using PriraTor.Configuration.Models;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Kfis.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Kfis.Relationships;

public class DependencyGraphManager
{
    /// <summary>
    /// Used for build and cache messages; BuildFromKfi's own logger parameter goes only to the
    /// process action evaluator.
    /// </summary>
    private readonly ILogger _logger;
    /// <summary>
    /// Keys are KFI Meta.Uid strings compared case-insensitively under the current culture, so "Ab"
    /// and "aB" share one entry.
    /// </summary>
    private readonly Dictionary<string, DependencyGraph> _cache;

    public DependencyGraphManager(ILogger logger)
    {
        _logger = logger;
        _cache = new Dictionary<string, DependencyGraph>(StringComparer.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Returns a copied array, so callers can enumerate it while the cache is changed.
    /// </summary>
    public IEnumerable<string> KfiUids => _cache.Keys.ToArray();

    public void Clear()
    {
        _logger.LogInformation("Clearing KFI dependency graph cache");

        _cache.Clear();
    }

    /// <summary>
    /// Only removes the cached graph; it logs only when an entry existed, and the next GetOrAdd
    /// rebuilds it.
    /// </summary>
    public void Invalidate(KfiConfiguration kfi)
    {
        if (_cache.Remove(kfi.Meta.Uid))
        {
            _logger.LogInformation($"Invalidated dependency graph for KFI '{kfi.Name}' Uid='{kfi.Meta.Uid}'");
        }
    }

    /// <summary>
    /// On a miss the graph is built and stored; later calls return that same instance, so callers
    /// share one object.
    /// </summary>
    public DependencyGraph GetOrAdd(
        KfiConfiguration kfi,
        IConnectorsManager connectors_manager,
        ILogger logger)
    {
        if (!_cache.TryGetValue(kfi.Meta.Uid, out var graph))
        {
            graph = BuildFromKfi(kfi, connectors_manager, logger);
            _cache.Add(kfi.Meta.Uid, graph);
        }

        return graph;
    }

    /// <summary>
    /// Does not read or write the cache. Keys of the returned graph are positions in kfi.Fields,
    /// starting at 0, and all dependency indexes use the same zero-based scheme.
    /// </summary>
    public DependencyGraph BuildFromKfi(
        KfiConfiguration kfi,
        IConnectorsManager connectors_manager,
        ILogger logger)
    {
        _logger.LogInformation($"Building dependency graph for KFI '{kfi.Name}' Uid='{kfi.Meta.Uid}'");

        var graph = new DependencyGraph();
        // First pass: record for each field the fields it depends on.
        for (var field_index = 0; field_index < kfi.Fields.Count; ++field_index)
        {
            var field = kfi.Fields[field_index];
            var field_node = new FieldNode();
            // The node is added before its dependencies are found, so every index from 0 to
            // Count-1 has a node, which the reverse pass below relies on.
            graph.Fields.Add(field_index, field_node);
            //
            // Previous Value Field
            //
            if (field.PreviousValueField > 0)
            {
                // PreviousValueField is a one-based field number, and values of 0 or below mean
                // none; for example 3 becomes a dependency on index 2.
                field_node.AddFieldDependency(field.PreviousValueField - 1,
                    FieldReferenceSources.PreviousValue);
            }

            //
            // Custom Extract
            //
            AddPlaceholderDependenciesToField(field_node, 
                field.CustomExtractCharacters, 
                kfi, 
                FieldReferenceSources.CustomExtract);

            //
            // Odbc Lookup
            //
            if (field.EnableOdbcLookup)
            {
                //
                // Identify any placeholders in the connection string values
                //
                field.LookupDataSource?.ConnectionSettings?.ToList()?.ForEach(kvp =>
                    AddPlaceholderDependenciesToField(field_node, 
                        kvp.Value, 
                        kfi, 
                        FieldReferenceSources.OdbcLookup)
                );

                //
                // Identify field references within the SQL statements
                //
                AddPlaceholderDependenciesToField(field_node, 
                    field.OdbcSQLStatement, 
                    kfi,
                    FieldReferenceSources.OdbcLookup);
            }

            //
            // Browse Via Plugin and Validate Using Plugin share the connection settings
            //
            if (field.BrowseViaPlugin || field.EnablePluginValidation)
            {
                //
                // Check for alternative integration config target
                //
                if (!string.IsNullOrEmpty(field.AlternativeEdrms))
                {
                    // Only a dynamic profile name can hold placeholders, so a static name adds
                    // nothing; this is reached only when an alternative EDRMS is set.
                    if (field.AlternativeIntegrationConnectionProfileReference.UseDynamicName)
                        AddPlaceholderDependenciesToField(field_node, 
                            field.AlternativeIntegrationConnectionProfileReference.Name, 
                            kfi,
                            FieldReferenceSources.AlternativeIntegrationConnectionProfileReference);
                }
            }
            
            //
            // Browse
            //
            if (field.BrowseViaPlugin)
            {
                // With an alternative EDRMS, only the field's own settings are scanned, and the
                // KFI-level connection or plugin settings are skipped.
                var alt_edrms = !string.IsNullOrEmpty(field.AlternativeEdrms);
                var edrms_type =
                    alt_edrms ? field.AlternativeEdrms : kfi.EdrmsIntegrationType;

                // A missing type, or "(none)" in any letter case, means no integration, so nothing
                // is added for browsing.
                if (!string.IsNullOrEmpty(edrms_type) &&
                    !string.Equals(edrms_type, "(none)", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A type known to the connectors manager is read from prefixed
                    // ConnectorSettings keys; any other type is treated as a plugin and read from
                    // PluginSettings.
                    if (connectors_manager.ContainsId(edrms_type))
                    {
                        if (!alt_edrms)
                        {
                            // For example, type "X" scans KFI-level keys starting with
                            // "X.Connection.", matched case-insensitively.
                            var connection_setting_prefix = $"{edrms_type}.Connection.";

                            kfi.ConnectorSettings?
                                .Where(kvp => kvp.Key.StartsWith(connection_setting_prefix,
                                    StringComparison.CurrentCultureIgnoreCase))
                                .ToList()
                                .ForEach(kvp =>
                                    AddPlaceholderDependenciesToField(field_node, 
                                        kvp.Value, 
                                        kfi, 
                                        FieldReferenceSources.PluginBrowse)
                                );
                        }
                        // Field-level browse settings for type "X" are the keys starting with
                        // "X.KfiBrowse.".
                        var browse_setting_prefix = $"{edrms_type}.KfiBrowse.";

                        field.ConnectorSettings?
                            .Where(kvp => kvp.Key.StartsWith(browse_setting_prefix,
                                StringComparison.CurrentCultureIgnoreCase))
                            .ToList()
                            .ForEach(kvp =>
                                AddPlaceholderDependenciesToField(field_node, 
                                    kvp.Value, 
                                    kfi, 
                                    FieldReferenceSources.PluginBrowse)
                            );

                    }
                    else
                    {
                        // For the plugin path, all KFI-level plugin property values are scanned,
                        // but only when the field uses the KFI's default integration.
                        if (!alt_edrms)
                        {
                            kfi.PluginSettings?.Properties?.Values?.ToList()
                                .ForEach(v =>
                                    AddPlaceholderDependenciesToField(field_node, 
                                        v, 
                                        kfi,
                                        FieldReferenceSources.PluginBrowse)
                                );
                        }

                        // The field's own browse Properties are scanned whichever integration is
                        // used.
                        field.PluginSettings?.Properties?.Values?.ToList()
                            .ForEach(v =>
                                AddPlaceholderDependenciesToField(field_node, 
                                    v, 
                                    kfi,
                                    FieldReferenceSources.PluginBrowse)
                            );
                    }
                }
            }

            //
            // Validation
            //
            if (field.EnableComparisonValidation)
            {
                // The validation modes are exclusive in this chain: comparison wins over ODBC, and
                // ODBC wins over plugin, so only the first one enabled adds Validation
                // dependencies.
                AddPlaceholderDependenciesToField(field_node, 
                    field.ComparisonValidationToFieldValue, 
                    kfi,
                    FieldReferenceSources.Validation);
            }
            else if (field.EnableOdbcValidation)
            {
                //
                // Identify any placeholders in the connection string values
                //
                field.ValidateDataSource?.ConnectionSettings?.ToList()?.ForEach(kvp =>
                    AddPlaceholderDependenciesToField(field_node, 
                        kvp.Value,
                        kfi,
                        FieldReferenceSources.Validation)
                );

                //
                // Identify field references within the SQL statements
                //
                AddPlaceholderDependenciesToField(field_node, 
                    field.ValidateOdbcSQLStatement, 
                    kfi,
                    FieldReferenceSources.Validation);
            }
            else if (field.EnablePluginValidation)
            {
                // Picks the integration the same way as the browse branch above, but every
                // dependency found is tagged Validation.
                var alt_edrms = !string.IsNullOrEmpty(field.AlternativeEdrms);
                var edrms_type =
                    alt_edrms ? field.AlternativeEdrms : kfi.EdrmsIntegrationType;

                if (!string.IsNullOrEmpty(edrms_type) &&
                    !string.Equals(edrms_type, "(none)", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (connectors_manager.ContainsId(edrms_type))
                    {
                        if (!alt_edrms)
                        {
                            var connection_setting_prefix = $"{edrms_type}.Connection.";

                            kfi.ConnectorSettings?
                                .Where(kvp => kvp.Key.StartsWith(connection_setting_prefix,
                                    StringComparison.CurrentCultureIgnoreCase))
                                .ToList()
                                .ForEach(kvp =>
                                    AddPlaceholderDependenciesToField(field_node, 
                                        kvp.Value,
                                        kfi,
                                        FieldReferenceSources.Validation)
                                );
                        }

                        // Field-level validation settings for type "X" are the keys starting with
                        // "X.ValidateValues.".
                        var validation_setting_prefix = $"{edrms_type}.ValidateValues.";

                        field.ConnectorSettings?
                            .Where(kvp => kvp.Key.StartsWith(validation_setting_prefix,
                                StringComparison.CurrentCultureIgnoreCase))
                            .ToList()
                            .ForEach(kvp =>
                                AddPlaceholderDependenciesToField(field_node, 
                                    kvp.Value,
                                    kfi,
                                    FieldReferenceSources.Validation)
                            );

                    }
                    else
                    {
                        if (!alt_edrms)
                        {
                            kfi.PluginSettings?.Properties?.Values?.ToList()
                                .ForEach(v =>
                                    AddPlaceholderDependenciesToField(field_node, 
                                        v, 
                                        kfi,
                                        FieldReferenceSources.Validation)
                                );
                        }

                        // For plugin validation, the field's ValidationProperties are read instead
                        // of the browse Properties.
                        field.PluginSettings?.ValidationProperties?.Values?.ToList()
                            .ForEach(v =>
                                AddPlaceholderDependenciesToField(field_node, 
                                    v, 
                                    kfi,
                                    FieldReferenceSources.Validation)
                            );
                    }
                }
            }

            //
            // Automation
            //
            var process_action_evaluator = new ProcessActionEvaluator(kfi, field, logger);
            // Indexes from IgnoreField actions are tagged Automation and those from HideField
            // actions are tagged Visibility; both are added as they are, so they share the
            // zero-based index space.
            process_action_evaluator.FieldReferences(FieldProcessActionTypes.IgnoreField)
                .ToList().ForEach(i => 
                    field_node.AddFieldDependency(i, 
                    FieldReferenceSources.Automation));
            process_action_evaluator.FieldReferences(FieldProcessActionTypes.HideField)
                .ToList().ForEach(i => 
                    field_node.AddFieldDependency(i,
                    FieldReferenceSources.Visibility));

            //
            // Tooltip message
            //
            AddPlaceholderDependenciesToField(field_node, 
                field.TooltipMessage, 
                kfi,
                FieldReferenceSources.TooltipMessage);
        }

        //
        // Record the reverse relationships (which fields depend on each field)
        //
        for (int field_index = 0; field_index < kfi.Fields.Count; ++field_index)
        {
            // Second pass: every index has a node from the first pass, so this lookup does not
            // miss.
            var field_node = graph.Fields[field_index];
            foreach (var field_references in field_node.DependsOn)
            {
                // A dependency key can point past the end of the field list, for example a
                // PreviousValueField larger than the field count; such keys get no reverse entry.
                var field_dependency_index = field_references.Key;
                if (graph.Fields.TryGetValue(field_dependency_index, out var value))
                {
                    // DependsOn keys are unique per field, so each dependent and target pair is
                    // written once, carrying the already merged flags.
                    value.DependendOnBy[field_index] = field_references.Value;
                }
                else
                {
                   // Adds 1 to both indexes so the message shows one-based field numbers.
                   _logger.LogWarning($"Field {field_index+1} depends on field {field_dependency_index+1} but that field does not exist"); 
                }
            }
        }

        return graph;
    }

    /// <summary>
    /// A null or empty value adds nothing. Field placeholders are added as extracted. Each distinct
    /// group placeholder is expanded into its members' field indexes. Repeated indexes are merged
    /// by AddFieldDependency, which ORs the source flags.
    /// </summary>
    private static void AddPlaceholderDependenciesToField(
        FieldNode field_node,
        string value,
        KfiConfiguration kfi,
        FieldReferenceSources reference_sources)
    {
        if (!string.IsNullOrEmpty(value))
        {
            var indexes = KfiPlaceholders.ExtractFieldReferences(value).ToList();
            foreach (var kfi_omr_group in KfiPlaceholders.ExtractGroupReferences(value)
                         .Distinct().Select(i => kfi.OmrGroups[i]))
            {
                // Group members are one-based field numbers; member 4 becomes index 3.
                indexes.AddRange(kfi_omr_group.Members.Select(m => m-1));
            }
            indexes.ForEach(field_index => 
                field_node.AddFieldDependency(field_index, 
                    reference_sources));
        }
    }
}
