// The settings INI serialiser (namespace PriraTor.Settings.Serialisers.IniSerialisers, which the shipped files use and
// do not hold); written from its callers (the settings load in RoutingConsole, AppConfigurationManager, SettingsUtil and
// the grid profile serialiser). It maps a settings model (PriraTor.Configuration.Models) to an INI file by its public
// properties: a value property is a key of the model's section; a nested model is the section "<section>.<Property>";
// a list of models is "<section>.<Property>" with a Count key and a section "<section>.<Property>.<n>" per item; a
// string dictionary is the section "<section>.<Property>" with one key per entry; a model's PrimaryMetaSettings
// (its Meta) is written into the model's own section, so the application's build version is Settings/BuildVersion.
// Keys missing from the file leave the model's own defaults in place. Secret settings are stored encrypted with the
// settings encryption the JSON settings serialiser uses (RijndaelEncryption, linked in).
using System.Collections;
using System.Globalization;
using System.Reflection;
using Microsoft.Extensions.Logging;
using NodaTime;
using NodaTime.Text;
using PriraTor.AuthorityServer.Settings;
using PriraTor.Configuration.Models;
using PriraTor.Settings;

#nullable enable

namespace PriraTor.Settings.Serialisers.IniSerialisers;

/// <summary>
/// Failures are collected per property instead of thrown. Succeeded is true only when no message
/// was added, so one bad key makes the whole call report failure while every other property is
/// still processed.
/// </summary>
public class SerialiseResult
{
    public List<string> ErrorMessages { get; } = [];

    public bool Succeeded => ErrorMessages.Count == 0;
}

public class DeserialiseResult : SerialiseResult
{
}

public class IniSerialiser
{
    /// <summary>
    /// The section used for the application configuration when no parent key or index is given.
    /// </summary>
    public const string ROOT_SECTION = "Settings";
    /// <summary>
    /// The key under a list section that holds the item count. Items live in sections numbered from
    /// 0.
    /// </summary>
    private const string COUNT_KEY = "Count";

    /// <summary>
    /// The layout version this serialiser writes; a file written by a newer layout is refused by the loader.
    /// </summary>
    public static Version Version { get; } = new(1, 0);

    /// <summary>
    /// Every read and write goes through this config. Reading a dictionary also needs it to be a
    /// FileBasedIniConfig.
    /// </summary>
    private readonly IConfigFile _config;
    private readonly ILogger _logger;

    public IniSerialiser(IConfigFile config, ILogger logger)
    {
        _config = config;
        _logger = logger;
    }

    /// <summary>
    /// With index 0 and an empty parent key, SectionName leaves the section as "Settings".
    /// </summary>
    public SerialiseResult Serialise(ApplicationConfiguration app_config) => Serialise(app_config, 0, string.Empty, ROOT_SECTION);

    /// <summary>
    /// With null meta settings, the model keeps whatever Meta the read fills in from the file.
    /// </summary>
    public DeserialiseResult Deserialise(ApplicationConfiguration app_config) => Deserialise(app_config, 0, string.Empty, ROOT_SECTION, null);

    /// <summary>
    /// Writes the model into the section (index and parent key name the item among its siblings for callers
    /// that store several; an index above 0 is appended to the section name).
    /// </summary>
    public SerialiseResult Serialise(object item, int index, string parent_key, string section)
    {
        var result = new SerialiseResult();
        // Errors from every nested model and list item go into this one result's list.
        WriteModel(item, SectionName(index, parent_key, section), result.ErrorMessages);
        return result;
    }

    /// <summary>
    /// Reads the model from the section; when meta settings are given they become the model's Meta.
    /// </summary>
    public DeserialiseResult Deserialise(object item, int index, string parent_key, string section, PrimaryMetaSettings? meta_settings, string? parent_key_override = null)
    {
        var result = new DeserialiseResult();
        // The override replaces parent_key only in the section name. For example, index 0,
        // override "Grid" and section "Profile" read from "Grid.Profile".
        ReadModel(item, SectionName(index, parent_key_override ?? parent_key, section), result.ErrorMessages);
        // This runs after the read, so the given meta settings replace any Meta values just read
        // from the file.
        if (meta_settings != null)
        {
            // Only the first public property typed exactly as PrimaryMetaSettings is set. A model
            // without one, or with a read-only one, keeps its Meta.
            var meta_property = MetaProperty(item.GetType());
            if (meta_property?.CanWrite == true)
            {
                meta_property.SetValue(item, meta_settings);
            }
        }

        return result;
    }

    /// <summary>
    /// Index 2, parent "Grid" and section "Profile" give "Grid.Profile.2". Index 0 gives
    /// "Grid.Profile", so index 0 shares its section with an item that has no index.
    /// </summary>
    private static string SectionName(int index, string parent_key, string section)
    {
        var name = string.IsNullOrEmpty(parent_key) ? section : $"{parent_key}.{section}";
        return index > 0 ? $"{name}.{index}" : name;
    }

    /// <summary>
    /// Indexers and write-only properties are left out, since neither can be read as a single
    /// value.
    /// </summary>
    private static IEnumerable<PropertyInfo> Properties(Type type) =>
        type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.GetIndexParameters().Length == 0 && p.CanRead);

    private static PropertyInfo? MetaProperty(Type type) =>
        Properties(type).FirstOrDefault(p => p.PropertyType == typeof(PrimaryMetaSettings));

    #region Write

    /// <summary>
    /// The order of checks decides how a property is stored: meta first, then single values, string
    /// lists, dictionaries, model lists and finally nested models. A property that fits none of
    /// them, such as a class from another namespace, is not written. Each property has its own try,
    /// so one failure is recorded and the others are still written.
    /// </summary>
    private void WriteModel(object model, string section, List<string> errors)
    {
        foreach (var property in Properties(model.GetType()))
        {
            try
            {
                var value = property.GetValue(model);
                var type = property.PropertyType;
                if (type == typeof(PrimaryMetaSettings))
                {
                    if (value != null)
                    {
                        // Meta values go into the model's own section rather than a section of
                        // their own.
                        WriteModel(value, section, errors);
                    }
                }
                else if (IsValueType(type))
                {
                    // Read-only value properties are not stored, because the read could not set
                    // them back.
                    if (property.CanWrite)
                    {
                        WriteValue(section, property.Name, type, value);
                    }
                }
                else if (IsStringList(type))
                {
                    // A null writable list is stored as empty. A read-only list is stored only
                    // when it has a value.
                    if (property.CanWrite || value != null)
                    {
                        _config.SaveSetting(section, property.Name, ((IEnumerable<string>?)value)?.ToList() ?? []);
                    }
                }
                else if (value is IDictionary<string, string> dictionary)
                {
                    var dictionary_section = $"{section}.{property.Name}";
                    // The section is cleared first so that entries removed from the dictionary
                    // don't stay in the file.
                    _config.DeleteSection(dictionary_section);
                    foreach (var pair in dictionary)
                    {
                        _config.SaveSetting(dictionary_section, pair.Key, pair.Value ?? string.Empty);
                    }
                }
                else if (ModelListItemType(type) is not null && value is IEnumerable items)
                {
                    var list_section = $"{section}.{property.Name}";
                    var list = items.Cast<object>().ToList();
                    // Count tells the reader how many numbered sections to read. For example, two
                    // items give Count=2 and the sections ".0" and ".1".
                    _config.SaveSetting(list_section, COUNT_KEY, list.Count);
                    for (var i = 0; i < list.Count; i++)
                    {
                        WriteModel(list[i], $"{list_section}.{i}", errors);
                    }
                }
                else if (IsModel(type) && value != null)
                {
                    WriteModel(value, $"{section}.{property.Name}", errors);
                }
            }
            catch (Exception ex)
            {
                errors.Add($"Failed to write setting '{section}/{property.Name}': {ex.Message}");
            }
        }
    }

    private void WriteValue(string section, string key, Type type, object? value)
    {
        // A null Nullable removes the key, so the reader finds no setting and keeps the default. A
        // null non-nullable value, such as a string, is stored as empty text.
        var underlying = Nullable.GetUnderlyingType(type);
        if (underlying != null)
        {
            if (value == null)
            {
                _config.RemoveSetting(section, key);
                return;
            }

            type = underlying;
        }

        // Enum comes before IFormattable because enums are formattable; they are stored by name.
        // Types with no case of their own, such as TimeSpan, DateTime, long or float, fall through
        // to IFormattable with the invariant culture, which matches the invariant parsing in
        // ReadValue.
        switch (value)
        {
            case null:
                _config.SaveSetting(section, key, string.Empty);
                break;
            case string s:
                _config.SaveSetting(section, key, s);
                break;
            case bool b:
                _config.SaveSetting(section, key, b);
                break;
            case int n:
                _config.SaveSetting(section, key, n);
                break;
            case double d:
                _config.SaveSetting(section, key, d);
                break;
            case decimal m:
                _config.SaveSetting(section, key, m);
                break;
            case Guid g:
                _config.SaveSetting(section, key, g);
                break;
            case Enum e:
                _config.SaveSetting(section, key, e.ToString());
                break;
            case Instant instant:
                _config.SaveSetting(section, key, InstantPattern.ExtendedIso.Format(instant));
                break;
            case SecretSetting secret:
                // An empty secret is stored as empty text without encryption, so ReadValue can
                // return it empty without decrypting.
                _config.SaveSetting(section, key, string.IsNullOrEmpty(secret.Value) ? string.Empty : RijndaelEncryption.EncryptSetting(secret.Value));
                break;
            case PathSetting path:
                _config.SaveSetting(section, key, path.Value);
                break;
            case IFormattable formattable:
                _config.SaveSetting(section, key, formattable.ToString(null, CultureInfo.InvariantCulture));
                break;
            default:
                _config.SaveSetting(section, key, value.ToString() ?? string.Empty);
                break;
        }
    }

    #endregion

    #region Read

    /// <summary>
    /// Follows WriteModel's order of checks. A key or section missing from the file skips the
    /// property and keeps the model's default. Text that can't be parsed throws; the error is
    /// recorded with its section and key, and the property keeps its previous value.
    /// </summary>
    private void ReadModel(object model, string section, List<string> errors)
    {
        foreach (var property in Properties(model.GetType()))
        {
            try
            {
                var type = property.PropertyType;
                if (type == typeof(PrimaryMetaSettings))
                {
                    var meta = property.GetValue(model) as PrimaryMetaSettings;
                    // A meta object is created only when it is absent and the property can be set,
                    // so the meta keys of this section have somewhere to go.
                    if (meta == null && property.CanWrite)
                    {
                        meta = new PrimaryMetaSettings();
                        property.SetValue(model, meta);
                    }

                    if (meta != null)
                    {
                        ReadModel(meta, section, errors);
                    }
                }
                else if (IsValueType(type))
                {
                    // Both checks are needed. A read-only property can't be set, and a missing key
                    // must not replace the default with a value parsed from empty text.
                    if (property.CanWrite && _config.SettingExists(section, property.Name))
                    {
                        property.SetValue(model, ReadValue(section, property.Name, type));
                    }
                }
                else if (IsStringList(type))
                {
                    if (_config.SettingExists(section, property.Name))
                    {
                        var values = _config.GetSetting(section, property.Name, (IList<string>)[]);
                        // Array properties need a string[]. Other list types get the list as read,
                        // or are refilled in place by SetOrFill.
                        SetOrFill(model, property, type.IsArray ? values.ToArray() : values);
                    }
                }
                else if (property.GetValue(model) is IDictionary<string, string> dictionary)
                {
                    var dictionary_section = $"{section}.{property.Name}";
                    // The key names of a section are known to the file-based INI configs only.
                    if (_config.SectionExists(dictionary_section) && _config is FileBasedIniConfig ini_file)
                    {
                        var keys = ini_file.SectionKeyNames(dictionary_section).ToList();
                        // The dictionary is cleared only after the key names are known, so entries
                        // not in the file are dropped.
                        dictionary.Clear();
                        foreach (var key in keys)
                        {
                            dictionary[key] = _config.GetSetting(dictionary_section, key, string.Empty);
                        }
                    }
                }
                else if (ModelListItemType(type) is Type item_type)
                {
                    var list_section = $"{section}.{property.Name}";
                    // A missing Count leaves the list untouched. Count=0 replaces it with an empty
                    // list.
                    if (!_config.SettingExists(list_section, COUNT_KEY))
                    {
                        continue;
                    }

                    var count = _config.GetSetting(list_section, COUNT_KEY, 0);
                    var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item_type))!;
                    for (var i = 0; i < count; i++)
                    {
                        // Each item gets a new object, created through a non-public constructor if
                        // needed, so items never share state.
                        var item = CreateModel(item_type);
                        ReadModel(item, $"{list_section}.{i}", errors);
                        items.Add(item);
                    }

                    // A List of the exact item type is built so it can be assigned to typed
                    // properties. ToArray turns it into an item_type[] for array properties.
                    SetOrFill(model, property, type.IsArray ? ToArray(items, item_type) : items);
                }
                else if (IsModel(type))
                {
                    var nested_section = $"{section}.{property.Name}";
                    if (!_config.SectionExists(nested_section))
                    {
                        continue;
                    }

                    // A reference is read into an object of its own: the models default theirs to the one shared
                    // NamedObjectReference<T>.EmptyReference, which a read into it would overwrite for every model.
                    var nested = property.GetValue(model);
                    // A non-null model that is not a reference is read in place, even when the
                    // property is read-only. A null model on a read-only property is skipped.
                    if ((nested == null || nested is INamedObjectReference) && property.CanWrite)
                    {
                        nested = CreateModel(type);
                        property.SetValue(model, nested);
                    }

                    if (nested != null)
                    {
                        ReadModel(nested, nested_section, errors);
                    }
                }
            }
            catch (Exception ex)
            {
                errors.Add($"Failed to read setting '{section}/{property.Name}': {ex.Message}");
            }
        }
    }

    /// <summary>
    /// Called only when the key exists. Typed GetSetting reads the primitives that the writer saved
    /// with typed SaveSetting calls.
    /// </summary>
    private object? ReadValue(string section, string key, Type type)
    {
        var underlying = Nullable.GetUnderlyingType(type);
        if (underlying != null)
        {
            type = underlying;
        }

        var text = _config.GetSetting(section, key, string.Empty);
        if (type == typeof(string)) return text;
        if (type == typeof(bool)) return _config.GetSetting(section, key, false);
        if (type == typeof(int)) return _config.GetSetting(section, key, 0);
        if (type == typeof(double)) return _config.GetSetting(section, key, 0d);
        if (type == typeof(decimal)) return _config.GetSetting(section, key, 0m);
        if (type == typeof(Guid)) return _config.GetSetting(section, key, Guid.Empty);
        if (type.IsEnum)
        {
            // A name that doesn't parse gives the enum's zero value instead of an error.
            return Enum.TryParse(type, text, true, out var enum_value) ? enum_value : Activator.CreateInstance(type);
        }

        if (type == typeof(Instant))
        {
            var parsed = InstantPattern.ExtendedIso.Parse(text);
            // Text that doesn't parse gives default(Instant), the Unix epoch, instead of an error.
            return parsed.Success ? parsed.Value : default(Instant);
        }

        if (type == typeof(SecretSetting))
        {
            return new SecretSetting(string.IsNullOrEmpty(text) ? string.Empty : RijndaelEncryption.DecryptSetting(text));
        }

        if (type == typeof(PathSetting))
        {
            return new PathSetting(text);
        }

        // These parse with the invariant culture and throw on bad text. ReadModel records the
        // error and leaves the property unchanged.
        if (type == typeof(TimeSpan)) return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
        if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        if (type == typeof(DateTimeOffset)) return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture);
        // Remaining primitives such as long or float are converted from their invariant text, so
        // "1.5" becomes a float of 1.5.
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Assigns the values when the property is writable and its type accepts them. Otherwise the
    /// existing collection is cleared and refilled, first through IList, then through its
    /// ICollection&lt;T&gt; by reflection. A null read-only property gets nothing.
    /// </summary>
    private static void SetOrFill(object model, PropertyInfo property, object values)
    {
        if (property.CanWrite && property.PropertyType.IsInstanceOfType(values))
        {
            property.SetValue(model, values);
            return;
        }

        // A read-only collection property, or one of its own collection type (the primary configuration
        // collections), is refilled in place.
        if (property.GetValue(model) is IList target && values is IEnumerable source)
        {
            target.Clear();
            foreach (var value in source)
            {
                target.Add(value);
            }
        }
        else if (property.GetValue(model) is { } collection && values is IEnumerable items
                 && collection.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>)) is { } collection_type)
        {
            // Clear and Add are looked up on the closed ICollection<T> interface, which works for
            // collections that don't implement IList.
            collection_type.GetMethod(nameof(ICollection<object>.Clear))!.Invoke(collection, null);
            foreach (var value in items)
            {
                collection_type.GetMethod(nameof(ICollection<object>.Add))!.Invoke(collection, [value]);
            }
        }
    }

    private static Array ToArray(IList items, Type item_type)
    {
        var array = Array.CreateInstance(item_type, items.Count);
        items.CopyTo(array, 0);
        return array;
    }

    /// <summary>
    /// nonPublic: true allows models with private constructors. A null result throws, and the read
    /// records that as an error.
    /// </summary>
    private static object CreateModel(Type type) =>
        Activator.CreateInstance(type, nonPublic: true) ?? throw new InvalidOperationException($"Cannot create '{type.Name}'");

    #endregion

    /// <summary>
    /// These types are stored as one key each, and Nullable&lt;T&gt; counts as T.
    /// </summary>
    private static bool IsValueType(Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(Guid)
               || type == typeof(Instant) || type == typeof(TimeSpan) || type == typeof(DateTime) || type == typeof(DateTimeOffset)
               || type == typeof(SecretSetting) || type == typeof(PathSetting);
    }

    /// <summary>
    /// Matches string[] or a generic enumerable with a single string argument, such as
    /// List&lt;string&gt;. Dictionaries never match.
    /// </summary>
    private static bool IsStringList(Type type) =>
        type == typeof(string[]) || (type.IsGenericType && type.GetGenericArguments() is [var argument] && argument == typeof(string)
                                     && typeof(IEnumerable<string>).IsAssignableFrom(type) && !typeof(IDictionary).IsAssignableFrom(type));

    /// <summary>
    /// Returns the model element type of an array, or of a generic enumerable with one argument.
    /// Anything else gives null, so List&lt;int&gt; is not treated as a model list.
    /// </summary>
    private static Type? ModelListItemType(Type type)
    {
        if (type.IsArray)
        {
            var element = type.GetElementType()!;
            return IsModel(element) ? element : null;
        }

        if (type.IsGenericType && type.GetGenericArguments() is [var argument] && IsModel(argument)
            && typeof(IEnumerable).IsAssignableFrom(type))
        {
            return argument;
        }

        return null;
    }

    /// <summary>
    /// Only classes from the PriraTor namespaces that are not collections count as nested models.
    /// Other classes are skipped by both read and write.
    /// </summary>
    private static bool IsModel(Type type) =>
        type.IsClass && type != typeof(string) && !IsValueType(type) && !typeof(IEnumerable).IsAssignableFrom(type)
        && !typeof(Delegate).IsAssignableFrom(type) && type.Namespace?.StartsWith("PriraTor", StringComparison.Ordinal) == true;
}
