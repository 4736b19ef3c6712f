/*
 * Rebuilds an upload template's metadata items and settings from stored upload configuration.
 * ProjectTo replaces the template's field list and its settings list. Configured items are walked
 * first, in configuration order. Each is matched by name (case-insensitive, current culture) to a
 * built-in definition, or else built as a user-defined item. Afterwards every definition still
 * lacking a same-named item is appended with its default values. A field set whose Value holds a
 * filter expression can expand into several copies, and each copy's children resolve placeholders
 * against that copy's filter data.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Administration.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Upload;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Queries;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Indexing.Processing;

// Moved inside the namespace for the build: at the top it repeated this part's global FilterHelper alias (CS1537);
// here it hides that alias in this file, as the line meant.
using FilterHelper = PriraTor.WebApps.Util.Filter.Runtime.FilterHelper;

public class IntegrationUploadSettingsProjector
{
    private readonly ILogger _logger;
    private readonly IFilterContext _filterContext;
    /// <summary>
    /// Filter evaluator built in the constructor from the same context and logger; it is used both
    /// to expand field-set sources and to resolve placeholders in values.
    /// </summary>
    private readonly FilterHelper _filter;

    public IntegrationUploadSettingsProjector(ILogger logger, IFilterContext filterContext)
    {
        _logger = logger;
        _filterContext = filterContext;
        _filter = new FilterHelper(filterContext, logger);
    }

    /// <summary>
    /// Overwrites template.Fields and template.Settings with newly built sequences; the old
    /// template contents serve only as definitions to read from.
    /// </summary>
    public void ProjectTo(UploadFunctionSettings uploadSettings, UploadDefaultPropertiesTemplate template)
    {
        template.Fields = ProjectFields(template.Fields, uploadSettings.Fields);
        template.Settings = MapSettingsValues(template.Settings, uploadSettings.Upload);
    }

    /// <summary>
    /// The top level passes null filter data, so placeholders here resolve without input data.
    /// Result order is configured items in source order, then leftover definitions in definition
    /// order. A null source yields only the defaults, and null definitions make every configured
    /// item custom.
    /// </summary>
    private IEnumerable<IUploadMetadataItem> ProjectFields(IEnumerable<IUploadMetadataItem>? definitions, IEnumerable<UploadMetadataConfiguration>? source)
    {
        List<IUploadMetadataItem> items = [];

        if (source is not null)
        {
            foreach (UploadMetadataConfiguration fieldConfiguration in source)
            {
                // If several definitions share a name that differs only in case, the first one
                // wins.
                IUploadMetadataItem? definition = definitions?.FirstOrDefault(field => String.Equals(field.Name, fieldConfiguration.Name, StringComparison.CurrentCultureIgnoreCase));
                if (definition is not null)
                {
                    AppendBuiltinMetadataItem(fieldConfiguration, definition, null, items);
                }
                else
                {
                    AppendCustomMetadataItem(fieldConfiguration, null, items);
                }
            }
        }

        if (definitions is not null)
        {
            // Runs after the configured items so its name check sees them; a configured built-in
            // item that was dropped for a type mismatch has no entry yet, so its default version
            // is added here.
            AppendMissingMetadataItems(definitions, items);
        }

        return items;
    }

    /// <summary>
    /// Definition and configuration must be of the same kind, field with field or field set with
    /// field set; on a mismatch a warning is logged and nothing is added.
    /// </summary>
    private void AppendBuiltinMetadataItem(UploadMetadataConfiguration configuration, IUploadMetadataItem definition, IFilterData? filterData, List<IUploadMetadataItem> targetCollection)
    {
        switch (definition)
        {
            case UploadMetadataField fieldDefinition when configuration is UploadFieldConfiguration fieldConfiguration:
                AppendBuiltInField(fieldConfiguration, fieldDefinition, filterData, targetCollection);
                break;

            case UploadMetadataField _:
                _logger.LogWarning("Unable to apply configured values to built-in field '{Name}'. Configuration type '{Type}' was not expected", definition.Name, configuration.GetType().Name);
                break;

            case UploadMetadataFieldSet classificationDefinition when configuration is UploadFieldSetConfiguration classificationConfiguration:
                AppendBuiltInFieldSet(classificationConfiguration, classificationDefinition, filterData, targetCollection);
                break;

            case UploadMetadataFieldSet _:
                _logger.LogWarning("Unable to apply configured values to built-in field set '{Name}'. Configuration type '{Type}' was not expected", definition.Name, configuration.GetType().Name);
                break;

            // Reached only when a definition is neither a field nor a field set.
            default:
                throw new UnreachableException();
        }
    }

    /// <summary>
    /// Shape and system limits come from the definition, while the ignore flag, mandatory flag, max
    /// length, selected type and value come from the configuration.
    /// </summary>
    private void AppendBuiltInField(UploadFieldConfiguration configuration, UploadMetadataField definition, IFilterData? filterData, List<IUploadMetadataItem> targetCollection)
    {
        // An ignored field gets an empty Value, and its configured text is never run through the
        // filter.
        targetCollection.Add(new UploadMetadataField
        {
            DefaultToStaticValue = definition.DefaultToStaticValue,
            FieldTypes = definition.FieldTypes,
            IsBrowsable = definition.IsBrowsable,
            IsIgnored = configuration.IsIgnored,
            IsUserCustom = false,
            Mandatory = configuration.Mandatory,
            MaxLength = configuration.MaxLength,
            Name = definition.Name,
            SelectedType = configuration.SelectedType,
            StaticValueDefault = definition.StaticValueDefault,
            SystemMandatory = definition.SystemMandatory,
            SystemMaxLength = definition.SystemMaxLength,
            TemplateName = definition.TemplateName,
            UserMandatoryDefault = definition.UserMandatoryDefault,
            UserMaxLengthDefault = definition.UserMaxLengthDefault,
            Value = configuration.IsIgnored ? String.Empty : ReplacePlaceholders(configuration.Value, filterData)
        });
    }

    /// <summary>
    /// Emits one field set per source item. A filter yielding three records produces three sets
    /// carrying the configured name, and zero records produce none, in which case the later
    /// missing-items pass adds an ignored default set under the definition's name.
    /// </summary>
    private void AppendBuiltInFieldSet(UploadFieldSetConfiguration configuration, UploadMetadataFieldSet definition, IFilterData? filterData, List<IUploadMetadataItem> targetCollection)
    {
        foreach (IFilterData sourceItem in GetFieldSetSourceItems(configuration, filterData))
        {
            UploadMetadataFieldSet fieldSet = new()
            {
                AllowUserDefinedFields = definition.AllowUserDefinedFields,
                FieldTypes = definition.FieldTypes,
                IsIgnored = configuration.IsIgnored,
                IsUserCustom = false,
                Items = [],
                Name = configuration.Name,
                TemplateName = definition.TemplateName,
                Templates = []
            };

            // Children follow the same built-in, custom and missing routine as the top level, but
            // resolve placeholders against this set's source item.
            foreach (UploadMetadataConfiguration childConfiguration in configuration.Items)
            {
                IUploadMetadataItem? definitionItem = definition.Items?.FirstOrDefault(field => String.Equals(field.Name, childConfiguration.Name, StringComparison.CurrentCultureIgnoreCase));
                if (definitionItem is not null)
                {
                    AppendBuiltinMetadataItem(childConfiguration, definitionItem, sourceItem, fieldSet.Items);
                    continue;
                }

                AppendCustomMetadataItem(childConfiguration, sourceItem, fieldSet.Items);
            }

            if (definition.Items is not null)
            {
                AppendMissingMetadataItems(definition.Items, fieldSet.Items);
            }

            targetCollection.Add(fieldSet);
        }
    }

    /// <summary>
    /// Configuration kinds other than field and field set throw.
    /// </summary>
    private void AppendCustomMetadataItem(UploadMetadataConfiguration configuration, IFilterData? filterData, List<IUploadMetadataItem> targetCollection)
    {
        switch (configuration)
        {
            case UploadFieldConfiguration fieldConfiguration:
                AppendCustomMetadataField(fieldConfiguration, filterData, targetCollection);
                break;

            case UploadFieldSetConfiguration fieldSetConfiguration:
                AppendCustomFieldSet(fieldSetConfiguration, filterData, targetCollection);
                break;

            default:
                throw new UnreachableException();
        }
    }

    /// <summary>
    /// Example: FieldTypes null or empty and SelectedType empty give FieldTypes String and
    /// SelectedType String. System limits and user defaults are zeroed because no definition backs
    /// the field.
    /// </summary>
    private void AppendCustomMetadataField(UploadFieldConfiguration configuration, IFilterData? filterData, List<IUploadMetadataItem> targetCollection)
    {
        targetCollection.Add(new UploadMetadataField
        {
            DefaultToStaticValue = false,
            FieldTypes = configuration.FieldTypes?.OrEmptyIfNull().DefaultIfEmpty("String").ToArray() ?? ["String"],
            IsIgnored = configuration.IsIgnored,
            IsBrowsable = configuration.IsBrowsable,
            IsUserCustom = true,
            Mandatory = configuration.Mandatory,
            MaxLength = configuration.MaxLength,
            Name = configuration.Name,
            SelectedType = String.IsNullOrEmpty(configuration.SelectedType) ? "String" : configuration.SelectedType,
            StaticValueDefault = null,
            SystemMandatory = false,
            SystemMaxLength = 0,
            TemplateName = configuration.TemplateName,
            UserMandatoryDefault = false,
            UserMaxLengthDefault = 0,
            Value = configuration.IsIgnored ? String.Empty : ReplacePlaceholders(configuration.Value, filterData)
        });
    }

    /// <summary>
    /// User-defined sets always allow user-defined fields, and every child is treated as custom
    /// since there are no definitions to match against; a null Items list gives an empty set.
    /// </summary>
    private void AppendCustomFieldSet(UploadFieldSetConfiguration configuration, IFilterData? filterData, List<IUploadMetadataItem> targetCollection)
    {
        foreach (IFilterData sourceItem in GetFieldSetSourceItems(configuration, filterData))
        {
            UploadMetadataFieldSet fieldSet = new()
            {
                AllowUserDefinedFields = true,
                FieldTypes = configuration.FieldTypes ?? [],
                IsIgnored = configuration.IsIgnored,
                IsUserCustom = true,
                Items = [],
                Name = configuration.Name,
                TemplateName = configuration.TemplateName,
                Templates = []
            };

            if (configuration.Items is not null)
            {
                foreach (UploadMetadataConfiguration childConfiguration in configuration.Items)
                {
                    AppendCustomMetadataItem(childConfiguration, sourceItem, fieldSet.Items);
                }
            }

            targetCollection.Add(fieldSet);
        }
    }

    /// <summary>
    /// Without a filter in Value, the set is produced once and reuses the caller's filter data,
    /// which may be null. Otherwise the expression is evaluated against that data, blocking on the
    /// task. A null result gives no sets, a collection gives one per element and a single object
    /// gives one set. Any other result type throws NotSupportedException.
    /// </summary>
    private IEnumerable<IFilterData> GetFieldSetSourceItems(UploadFieldSetConfiguration configuration, IFilterData? filterData)
    {
        if (!FilterHelper.ContainsFilters(configuration.Value))
        {
            return [filterData];
        }

        filterData = _filter.GetFilterData(configuration.Value, filterData).GetAwaiter().GetResult();

        return filterData switch
        {
            null => [],
            IFilterCollectionData collection => collection.ToArray(),
            IFilterObjectData obj => [obj],
            _ => throw new NotSupportedException($"Field set filter source is not supported. Type={filterData.GetType().Name}")
        };
    }

    /// <summary>
    /// Adds a default item for each definition whose name is not yet present, compared
    /// case-insensitively. Because added items join the same list, a later definition with an
    /// already-seen name is skipped too.
    /// </summary>
    private void AppendMissingMetadataItems(IEnumerable<IUploadMetadataItem> definitions, List<IUploadMetadataItem> targetCollection)
    {
        foreach (IUploadMetadataItem definition in definitions)
        {
            if (targetCollection.Any(x => String.Equals(x.Name, definition.Name, StringComparison.CurrentCultureIgnoreCase)))
            {
                continue;
            }

            AppendMissingMetadataItem(definition, targetCollection);
        }
    }

    /// <summary>
    /// Definitions that are neither fields nor field sets are skipped without a default.
    /// </summary>
    private void AppendMissingMetadataItem(IUploadMetadataItem definition, List<IUploadMetadataItem> targetCollection)
    {
        switch (definition)
        {
            case UploadMetadataField fieldDefinition:
                AppendMissingMetadataField(fieldDefinition, targetCollection);
                break;

            case UploadMetadataFieldSet classificationDefinition:
                AppendMissingMetadataFieldSet(classificationDefinition, targetCollection);
                break;
        }
    }

    /// <summary>
    /// The field is ignored unless the definition defaults to a static value, in which case that
    /// value is used. It is mandatory if either the system or the user default requires it.
    /// MaxLength takes SystemMaxLength when positive, else UserMaxLengthDefault; for example 0 and
    /// 50 give 50, while 20 and 50 give 20.
    /// </summary>
    private void AppendMissingMetadataField(UploadMetadataField definition, List<IUploadMetadataItem> targetCollection)
    {
        targetCollection.Add(new UploadMetadataField
        {
            DefaultToStaticValue = definition.DefaultToStaticValue,
            FieldTypes = definition.FieldTypes,
            IsBrowsable = definition.IsBrowsable,
            IsIgnored = !definition.DefaultToStaticValue,
            IsUserCustom = false,
            Mandatory = definition.SystemMandatory || definition.UserMandatoryDefault,
            MaxLength = definition.SystemMaxLength > 0 ? definition.SystemMaxLength : definition.UserMaxLengthDefault,
            Name = definition.Name,
            SelectedType = definition.SelectedType,
            StaticValueDefault = definition.StaticValueDefault,
            SystemMandatory = definition.SystemMandatory,
            SystemMaxLength = definition.SystemMaxLength,
            TemplateName = definition.TemplateName,
            UserMandatoryDefault = definition.UserMandatoryDefault,
            UserMaxLengthDefault = definition.UserMaxLengthDefault,
            Value = definition.DefaultToStaticValue ? definition.StaticValueDefault : String.Empty
        });
    }

    /// <summary>
    /// An unconfigured set is always ignored, and its children are filled recursively with their
    /// own defaults.
    /// </summary>
    private void AppendMissingMetadataFieldSet(UploadMetadataFieldSet definition, List<IUploadMetadataItem> targetCollection)
    {
        UploadMetadataFieldSet fieldSet = new()
        {
            AllowUserDefinedFields = definition.AllowUserDefinedFields,
            FieldTypes = definition.FieldTypes,
            IsIgnored = true,
            IsUserCustom = false,
            Items = [],
            Name = definition.Name,
            TemplateName = definition.TemplateName,
            Templates = []
        };

        if (definition.Items is not null)
        {
            AppendMissingMetadataItems(definition.Items, fieldSet.Items);
        }

        targetCollection.Add(fieldSet);
    }

    /// <summary>
    /// Builds a new list from the template settings and sets each Value from the stored settings by
    /// Id. Stored Ids must be unique or ToDictionary throws, and Id matching is case-sensitive.
    /// Null template settings yield an empty list.
    /// </summary>
    private IEnumerable<PriraTor.IntegrationServices.Client.Setting> MapSettingsValues(IEnumerable<PriraTor.IntegrationServices.Client.Setting>? settings, IEnumerable<IntegrationSetting>? storedSettings)
    {
        List<PriraTor.IntegrationServices.Client.Setting> items = settings?.ToList() ?? [];
        Dictionary<string, string> settingsValues = storedSettings?.ToDictionary(x => x.Id, x => x.Value) ?? [];

        foreach (PriraTor.IntegrationServices.Client.Setting setting in items)
        {
            ApplySettingValueOrDefault(setting, settingsValues);
        }

        return items;
    }

    /// <summary>
    /// A stored value, even an empty one, wins and has its placeholders resolved with no input
    /// data; otherwise the setting falls back to its DefaultValue.
    /// </summary>
    private void ApplySettingValueOrDefault(PriraTor.IntegrationServices.Client.Setting setting, IDictionary<string, string> settingsValues)
    {
        if (settingsValues?.TryGetValue(setting.Id, out string? value) is true)
        {
            setting.Value = ReplacePlaceholders(value);
            return;
        }

        setting.Value = setting.DefaultValue;
    }

    /// <summary>
    /// The filter runs only when FilterHelper.ContainsFilters reports a filter, so plain text comes
    /// back unchanged; evaluation blocks on the asynchronous result.
    /// </summary>
    private string ReplacePlaceholders(string placeholderText, IFilterData? inputData = null)
    {
        if (FilterHelper.ContainsFilters(placeholderText))
        {
            return _filter.Process(placeholderText, inputData: inputData).GetAwaiter().GetResult();
        }
        
        return placeholderText;
    }
}
