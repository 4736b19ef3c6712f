/*
 * Builds a tree of view models that lists only the configuration values differing from their
 * defaults. Extract starts at the application configuration, and ExtractObject walks its public
 * properties and fields by reflection. Each member is compared with the same member of a
 * default-constructed object registered for its type. Leaves become property view models, while
 * nested objects and object collections become object view models, built recursively. Types with
 * no registered default use a comparer that never matches, so all their values are listed. The
 * constructor fills both type registries before Extract runs, because every level of the walk
 * looks them up.
 */
using PriraTor.Configuration.Common;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Collections;
using System.Collections;
using System.Reflection;
using System.Windows;

namespace PriraTor.Desktop.Settings.UI.ConfigManager;

using IntegrationServices = PriraTor.Configuration.Models.IntegrationServices;

class ConfigurationPropertyExtractor
{
    /// <summary>
    /// The configuration being displayed; it is only read through reflection GetValue calls and is
    /// not modified here.
    /// </summary>
    private readonly ApplicationConfiguration _appConfig;
    /// <summary>
    /// Maps a model type to a default-constructed instance whose member values serve as the
    /// baseline. Lookups use the exact runtime type, so a subclass finds no entry.
    /// </summary>
    private readonly Dictionary<Type, object> _defaultItemByType;
    /// <summary>
    /// Collection element types whose position is kept as the index in collection and used as the
    /// first sort key. Elements of other types get -1 and sort by name only.
    /// </summary>
    private readonly HashSet<Type> _typesRequiringIndex;
    /// <summary>
    /// A fixed mask of 16 asterisks shown in place of any non-empty secret, so the displayed text
    /// is the same whatever the secret's length.
    /// </summary>
    private readonly string _secretValue = new('*', 16);
    
    public ConfigurationPropertyExtractor(ApplicationConfiguration app_config)
    {
        _appConfig = app_config;
        _defaultItemByType = [];
        // Defaults are created once per extractor, and every call to Extract reuses these
        // instances as read-only baselines.
        RegisterDefaultItems();
        _typesRequiringIndex = [];
        RegisterPositionalTypes();
    }

    /// <summary>
    /// Each model type can be registered only once, because Dictionary.Add throws on a duplicate
    /// key. A type missing here has no baseline, so all of its values are shown.
    /// </summary>
    private void RegisterDefaultItems()
    {
        RegisterDefaultItem(new AnnotationFontConfiguration());
        RegisterDefaultItem(new AnnotationToolsConfiguration());
        RegisterDefaultItem(new ApplicationConfiguration());
        RegisterDefaultItem(new BarcodePrintTemplateConfiguration());
        RegisterDefaultItem(new ConnectionProfileConfiguration());
        RegisterDefaultItem(new ConnectionProfileReference());
        RegisterDefaultItem(new DataSourceConnectionSettings());
        RegisterDefaultItem(new DbSearchColumnConfiguration());
        RegisterDefaultItem(new DbSearchConfiguration());
        RegisterDefaultItem(new DiscoveryCustomSearchArea());
        RegisterDefaultItem(new DiscoveryProfileConfiguration());
        RegisterDefaultItem(new EnhanceProfileConfiguration());
        RegisterDefaultItem(new FieldProcessActionConfiguration());
        RegisterDefaultItem(new GridInputColumnConfiguration());
        RegisterDefaultItem(new GridInputDocumentConfiguration());
        RegisterDefaultItem(new GridOutputColumnConfiguration());
        RegisterDefaultItem(new GridOutputDocumentConfiguration());
        RegisterDefaultItem(new GridPageStats());
        RegisterDefaultItem(new IdentityManagementAuthentication());
        RegisterDefaultItem(new ImportConnectorProfile());
        RegisterDefaultItem(new IntegrationServices());
        RegisterDefaultItem(new JobButtonConfiguration());
        RegisterDefaultItem(new JobButtonsConfiguration());
        RegisterDefaultItem(new JobConfiguration());
        RegisterDefaultItem(new KfiConfiguration());
        RegisterDefaultItem(new KfiFieldConfiguration());
        RegisterDefaultItem(new KfiIndexFileConditionConfiguration());
        RegisterDefaultItem(new KfiIndexFileConfiguration());
        RegisterDefaultItem(new KfiOmrGroupConfiguration());
        RegisterDefaultItem(new KfiPanelDimensions());
        RegisterDefaultItem(new KfiPointConfiguration());
        RegisterDefaultItem(new KfiTemplatePageConfiguration());
        RegisterDefaultItem(new OmitZoneConfiguration());
        RegisterDefaultItem(new OutputConnectorProfileConfiguration());
        RegisterDefaultItem(new PdfRouteActions());
        RegisterDefaultItem(new PluginSettings());
        RegisterDefaultItem(new PrimaryMetaSettings());
        RegisterDefaultItem(new RedactWordSearchConfiguration());
        RegisterDefaultItem(new RenderProfileConfiguration());
        RegisterDefaultItem(new ReportConfiguration());
        RegisterDefaultItem(new ResizeSettings());
        RegisterDefaultItem(new RouteConfiguration());
        RegisterDefaultItem(new RouteRuleConfiguration());
        RegisterDefaultItem(new ScanProfileConfiguration());
        RegisterDefaultItem(new ServerSettings());
        RegisterDefaultItem(new UploadConditionConfiguration());
        RegisterDefaultItem(new UploadConfiguration());
        RegisterDefaultItem(new UploadDocumentPathMapping());
        RegisterDefaultItem(new UploadFieldConfiguration());
        RegisterDefaultItem(new UploadInputValue());
    }

    private void RegisterDefaultItem<T>(T item)
    {
        // The key is the compile-time type T, not item.GetType(), so each argument must be created
        // as exactly the type it is meant to describe.
        _defaultItemByType.Add(typeof(T), item);
    }

    private void RegisterPositionalTypes()
    {
        _typesRequiringIndex.Add(typeof(DiscoveryProfileConfiguration));
        _typesRequiringIndex.Add(typeof(KfiFieldConfiguration));
        _typesRequiringIndex.Add(typeof(KfiIndexFileConfiguration));
        _typesRequiringIndex.Add(typeof(KfiPointConfiguration));
        _typesRequiringIndex.Add(typeof(KfiTemplatePageConfiguration));
        _typesRequiringIndex.Add(typeof(JobButtonConfiguration));
        _typesRequiringIndex.Add(typeof(GridInputColumnConfiguration));
        _typesRequiringIndex.Add(typeof(GridOutputColumnConfiguration));
        _typesRequiringIndex.Add(typeof(UploadFieldConfiguration));
    }

    /// <summary>
    /// Only the root's children are returned and the root node itself is dropped. The root gets
    /// index -1 and an empty name.
    /// </summary>
    public IReadOnlyList<IConfigurationItemViewModel> Extract()
    {
        var child_object = ExtractObject(_appConfig, DefaultItemForType(typeof(ApplicationConfiguration)), DefaultValueComparer.Instance, -1, string.Empty);
        if (child_object != null)
            return child_object.Items;

        return [];
    }

    /// <summary>
    /// Builds one object node. index_in_collection is the element's position or -1, and a non-empty
    /// property_name overrides the derived name. A node is returned even when nothing differs, so
    /// callers check Items.Count to drop unchanged objects.
    /// </summary>
    private ConfigObjectViewModel ExtractObject(object item, object default_item, IDefaultValueComparer default_comparer, int index_in_collection, string property_name)
    {
        // GetMembers also yields methods, constructors and events. ExtractChildInfo gives those a
        // null Type and the Where removes them, leaving only public instance properties and
        // fields.
        var all_prop_info = item.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public)
            .Select(member_info => ExtractChildInfo(member_info, item, default_item))
            .Where(info => info.Type != null)
            .ToArray();

        var properties = new List<IConfigurationItemViewModel>();
        // The branches are tried in order. A null value of any type is therefore always a leaf,
        // and strings are caught as leaves before the IEnumerable test even though string is
        // enumerable.
        foreach (var (name, type, item_value, default_value) in all_prop_info)
        {
            // Simple primitive type
            if (type!.IsValueType || type == typeof(string) || item_value == null)
            {
                // Example: an int at 5 with a default of 0 is listed as 5. A string left null
                // where the default is empty counts as a match and is skipped.
                if (!default_comparer.MatchesDefaultValue(type!, item_value, default_value))
                    properties.Add(new ConfigPropertyViewModel(name, FormatValue(item_value)));
            }
            else
            // Secret setting
            if (type == typeof(SecretSetting))
            {
                // Secrets are compared by their inner string. The listed value is the fixed mask,
                // or empty when the secret was cleared while its default was non-empty.
                var secret_value = (item_value as SecretSetting)?.Value;
                var default_secret_value = (default_value as SecretSetting)?.Value;
                if (!default_comparer.MatchesDefaultValue(typeof(string), secret_value, default_secret_value))
                    properties.Add(new ConfigPropertyViewModel(name, string.IsNullOrEmpty(secret_value) ? string.Empty : _secretValue));
            }
            else
            // Path setting
            if (type == typeof(PathSetting))
            {
                // A PathSetting is compared the same way as a secret, but its inner string is
                // shown quoted by FormatValue.
                var secret_value = (item_value as PathSetting)?.Value;
                var default_secret_value = (default_value as PathSetting)?.Value;
                if (!default_comparer.MatchesDefaultValue(typeof(string), secret_value, default_secret_value))
                    properties.Add(new ConfigPropertyViewModel(name, FormatValue(secret_value)));
            }
            else
            // Connector settings
            if (item_value is ConnectorSettings connector_settings)
            {
                // Connector settings are not compared with any default: every pair is listed
                // whenever there are entries, and an empty set adds nothing. This test comes
                // before the general collection branch, which would otherwise take these settings.
                if (connector_settings.Count > 0)
                {
                    var connector_settings_vms = connector_settings
                        .Select(kv => new ConfigPropertyViewModel(kv.Key, kv.Value))
                        .ToArray();
                    // The node is always titled ConnectorSettings, whatever the member is called,
                    // and it starts collapsed.
                    properties.Add(new ConfigObjectViewModel("ConnectorSettings", string.Empty, -1, connector_settings_vms) { Expanded = false } );
                }
            }
            else
            // Collection
            if (item_value is IEnumerable collection)
            {
                // An empty collection adds nothing, even if its default was non-empty.
                var child_objects = collection.Cast<object>().ToArray();
                if (child_objects.Any())
                {
                    // A null default collection is treated as empty, so any non-empty value
                    // differs in length and is listed.
                    var child_default_objects = ((IEnumerable?)default_value)?.Cast<object>().ToArray() ?? [];
                    if (!default_comparer.MatchesDefaultValues(child_objects, child_default_objects))
                    {
                        // The first element decides both the type used for comparison and whether
                        // the collection is shown inline or as child objects.
                        var child_type = child_objects[0].GetType();

                        // String list or value type collection?
                        if (child_type == typeof(string) || child_type.IsValueType)
                        {
                            // Example: elements 1 and 2 give { 1, 2 }, and strings a and b give {
                            // "a", "b" }.
                            var formatted_values = string.Join(", ", child_objects.Select(FormatValue));
                            properties.Add(new ConfigPropertyViewModel(name, "{ " + formatted_values + " }"));
                        }
                        else
                        // Object collection
                        {
                            // Each element is compared with the registered default of the first
                            // element's type. With no registration, the never-matching comparer
                            // lists every member of every element.
                            var child_default_item = DefaultItemForType(child_type);
                            var child_default_comparer = child_default_item != null ? DefaultValueComparer.Instance : NullDefaultValueComparer.Instance;
                            var uses_index = TypeRequiresIndex(child_type);

                            // Elements with no differing members are dropped. The rest sort by
                            // position for index-tracked types, and by name otherwise, since all
                            // other elements carry -1.
                            var child_objects_vms = child_objects
                                .Select((child_value, index) => ExtractObject(child_value, child_default_item, child_default_comparer, uses_index ? index : -1, string.Empty))
                                .Where(child_object => child_object.Items.Count > 0)
                                .OrderBy(v => v.IndexInCollection)
                                .ThenBy(v => v.Name)
                                .ToArray();

                            // The suffix counts the elements left after unchanged ones are
                            // dropped; for example, it shows (3) when three of five elements
                            // differ.
                            properties.Add(new ConfigObjectViewModel(name, $" ({child_objects_vms.Length})", -1, child_objects_vms) { Expanded = false });
                        }
                    }
                }
            }
            else
            // Special meta data
            if (item_value is PrimaryMetaSettings meta)
            {
                // The registered default is read directly, so PrimaryMetaSettings must stay
                // registered or this indexer throws KeyNotFoundException.
                var default_meta = (PrimaryMetaSettings)_defaultItemByType[typeof(PrimaryMetaSettings)];

                // The UID is listed whenever it is non-empty, with no comparison to the default.
                // The dates and build version are listed only when they differ from the default.
                if (!string.IsNullOrEmpty(meta.Uid))
                    properties.Add(new ConfigPropertyViewModel("UID", meta.Uid));
                if (meta.Created != default_meta.Created)
                    properties.Add(new ConfigPropertyViewModel("(created)", meta.Created.ToString()));
                if (meta.Modified != default_meta.Modified)
                    properties.Add(new ConfigPropertyViewModel("(modified)", meta.Modified.ToString()));
                if (meta.BuildVersion != default_meta.BuildVersion)
                    properties.Add(new ConfigPropertyViewModel("(build version)", meta.BuildVersion.ToString()));
            }
            else
            // Named object reference
            if (item_value is not INamedObjectReference name_ref || !name_ref.IsEmpty)
            {
                // Child object
                var child_default_item = default_value ?? DefaultItemForType(type);
                // Empty named references are skipped entirely. Any other object, including a
                // non-empty reference, is recursed into with the member's own default value, or
                // with the registered default for its declared type when that is null.
                var child_default_comparer = child_default_item != null ? DefaultValueComparer.Instance : NullDefaultValueComparer.Instance;
                // The member name is passed so the child node is titled by the member rather than
                // by DetermineObjectName. A child with no differing items is not added.
                var child_object = ExtractObject(item_value, child_default_item, child_default_comparer, -1, name);
                if (child_object.Items.Count > 0)
                    properties.Add(child_object);
            }
        }

        // Collection elements and the root arrive with an empty name and are named from their
        // content.
        var name_obj = string.IsNullOrEmpty(property_name) ? DetermineObjectName(item, properties) : property_name;
        // false sorts before true, so nested object nodes come first and plain properties after
        // them, each group ordered by name.
        return new ConfigObjectViewModel(name_obj, string.Empty, index_in_collection, properties
            .OrderBy(v => v is ConfigPropertyViewModel)
            .ThenBy(v => v.Name)
            .ToArray()
        )
        { Expanded = false };
    }

    /// <summary>
    /// Returns null for unregistered types, which callers use to switch to the never-matching
    /// comparer.
    /// </summary>
    private object? DefaultItemForType(Type type)
    {
        _defaultItemByType.TryGetValue(type, out var default_item);
        return default_item;
    }

    /// <summary>
    /// Returns the name, declared type, current value and default value of a public property or
    /// field.
    /// </summary>
    private (string Name, Type? Type, object? Value, object? DefaultValue) ExtractChildInfo(MemberInfo info, object item, object default_item)
    {
        if (info is PropertyInfo property_info)
        {
            // The default value is read only when the default object is an instance of the type
            // declaring the member; otherwise the default is taken as null, which makes any set value
            // count as changed.
            var def_val = default_item != null && property_info.DeclaringType != null && property_info.DeclaringType.IsInstanceOfType(default_item) ? property_info.GetValue(default_item, null) : null;
            return (info.Name, property_info.PropertyType, property_info.GetValue(item, null), def_val);
        }

        if (info is FieldInfo field_info)
        {
            var def_val = default_item != null && field_info.DeclaringType != null && field_info.DeclaringType.IsInstanceOfType(default_item) ? field_info.GetValue(default_item) : null;
            return (info.Name, field_info.FieldType, field_info.GetValue(item), def_val);
        }

        // Any other member kind gets a null Type so that ExtractObject filters it out.
        return (string.Empty, null, null, null);
    }

    /// <summary>
    /// Produces the text shown for a leaf. For example, the text a"b becomes "a""b" with inner
    /// quotes doubled, and null becomes the word null. A DateTime shows only its short date in the
    /// current culture, and the zero char shows as empty.
    /// </summary>
    private string FormatValue(object? value)
    {
        if (value == null)
            return "null";

        if (value is DateTime date_value)
            return date_value.ToShortDateString();
        
        if (value is string text_value)
        {
            if (text_value.Contains('"'))
                text_value = text_value.Replace("\"", "\"\"");
            return '"' + text_value + '"';
        }

        if (value is char char_value && char_value == '\0')
            return string.Empty;

        return value.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Names are tried in order: a primary configuration object's Name, an upload field's
    /// FieldName, the displayed Name property, and finally the type name.
    /// </summary>
    private string DetermineObjectName(object item, IReadOnlyList<IConfigurationItemViewModel> properties)
    {
        // Object with name
        if (item is IPrimaryConfigurationObject named_object)
            return '"' + named_object.Name + '"';

        // Upload field
        if (item is UploadFieldConfiguration upload_field)
            return '"' + upload_field.FieldName + '"';

        return ExtactNameFromProperties(properties) ?? item.GetType().Name;
    }

    /// <summary>
    /// The Name item's value was already produced by FormatValue, so string names come back quoted.
    /// The item exists only when Name differed from its default; otherwise the caller falls back to
    /// the type name.
    /// </summary>
    private string? ExtactNameFromProperties(IReadOnlyList<IConfigurationItemViewModel> properties)
    {
        // Object with a property named "Name"?
        if (properties.FirstOrDefault(v => v.Name == "Name") is ConfigPropertyViewModel named_object)
            return named_object.Value;
      
        return null;
    }

    /// <summary>
    /// Only an exact type match counts, so a subclass of a listed type is not indexed.
    /// </summary>
    private bool TypeRequiresIndex(Type type) => _typesRequiringIndex.Contains(type);
}
