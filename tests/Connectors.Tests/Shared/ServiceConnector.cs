/*
 * Loads one service connector from a real assembly and provides what tests need to run its
 * actions. The constructor reads the assembly's manifest and creates the connector with the given
 * id. The connector then registers its action descriptors and loads into a service collection that
 * already holds a discarding ILogger and any services the test adds, after which the provider is
 * built. Action instances come from the registered descriptors. Setting lists are filled by the
 * connector's or the action's own SettingDefinitions and then given values by id. Dispose unloads
 * the connector before it disposes the provider.
 */
using System.Collections;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Connectors.Manifest;
using PriraTor.Connectors.Manifest.Service;
using PriraTor.Connectors.Sdk.Service;

namespace Connectors.Tests.Shared;

/// <summary>
/// Loads a service connector the way the routing server does: the assembly's manifest names the service connector
/// type, it registers its actions through the manifest's service registrar and Load fills the service collection;
/// its actions run with a context over those services and settings made from their own definitions.
/// </summary>
internal sealed class ServiceConnector : IDisposable
{
    public ServiceConnector(Type any_type_of_the_assembly, string connector_id, Action<IServiceCollection>? application_services = null)
    {
        var assembly = new ConnectorAssembly(any_type_of_the_assembly.Assembly.Location, NullLogger.Instance);
        // Single throws if the manifest lists no service connector with this id, or more than one.
        var info = assembly.GenerateManifest().ServiceConnectors.Single(connector => connector.Id == connector_id);
        Instance = assembly.CreateInstance<IConnector>(info.TypeName);

        var context = new BasicContext(new ConnectorLogger(connector_id, NullLogger.Instance));
        var registrar = new ActionDescriptorRegistrar();
        // Actions are registered with a context that carries only a logger, because the service
        // provider does not exist yet at this point.
        Instance.RegisterActions(context, registrar);
        Actions = registrar.Items;

        var services = new ServiceCollection();
        services.AddSingleton<ILogger>(NullLogger.Instance);
        // Test services are added before Load, so the connector's own registrations come after
        // them; a single-service lookup in Microsoft dependency injection returns the last
        // registration of a type.
        application_services?.Invoke(services);
        // A false result from Load ends construction with an exception, so no half-loaded
        // connector is handed out.
        if (!Instance.Load(context, services))
        {
            throw new InvalidOperationException($"Connector {connector_id} did not load");
        }
        Services = services.BuildServiceProvider();
        // Actions get a context whose GetService reads this provider and whose logger discards
        // everything.
        Context = new ServiceContext(Services);
    }

    public IConnector Instance { get; }

    public IReadOnlyList<IActionDescriptor> Actions { get; }

    public ServiceProvider Services { get; }

    public IContext Context { get; }

    /// <summary>
    /// Matches on both id and interface type, so an id that is registered for several interfaces
    /// yields the one asked for; Single throws on no match or several matches.
    /// </summary>
    public T Action<T>(string id) where T : class, IActionProvider =>
        Actions.Single(action => action.Id == id && action.InterfaceType == typeof(T)).CreateInstance<T>();

    /// <summary>The connection settings as the connector defines them, with the given values.</summary>
    public ISettings ConnectionSettings(params (string Id, string Value)[] values)
    {
        var settings = new ServiceSettings();
        Instance.SettingDefinitions(Context, settings);
        // With looks each id up through Single, so an id that the definitions did not add throws
        // instead of being ignored.
        return settings.With(values);
    }

    /// <summary>An action's settings as it defines them, with the given values.</summary>
    public ISettings ActionSettings(IActionProvider action, params (string Id, string Value)[] values)
    {
        var settings = new ServiceSettings();
        action.SettingDefinitions(Context, settings);
        return settings.With(values);
    }

    public void Dispose()
    {
        // Unload is called before Services is disposed; in the reverse order the connector's
        // services would already be disposed while it unloads.
        Instance.Unload(new BasicContext(new ConnectorLogger("test", NullLogger.Instance)));
        Services.Dispose();
    }

    private sealed class ServiceContext(IServiceProvider services) : IContext
    {
        public ILogger Logger { get; } = NullLogger.Instance;

        /// <summary>
        /// Uses the dependency injection extension, which returns default when the type is not
        /// registered.
        /// </summary>
        public T? GetService<T>() => services.GetService<T>();
    }

    private sealed class Setting : ISetting
    {
        public required string Id { get; init; }
        public string DisplayName { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
        /// <summary>
        /// Compares Value with CheckedValue ignoring case, so with "Yes"/"No" a Value of "yes"
        /// reads as checked and any other value reads as unchecked; setting it writes one of the
        /// two strings.
        /// </summary>
        public bool Checked { get => string.Equals(Value, CheckedValue, StringComparison.OrdinalIgnoreCase); set => Value = value ? CheckedValue : UncheckedValue; }
        public string DefaultValue { get; set; } = string.Empty;
        public IEnumerable<string> LookupValues { get; set; } = [];
        public string Tooltip { get; set; } = string.Empty;
        public SettingEditors SettingEditor { get; init; }
        public TextBoxValidations TextBoxValidation { get; init; }
        public string CheckedValue { get; init; } = "true";
        public string UncheckedValue { get; init; } = "false";
    }

    /// <summary>
    /// Keeps settings in the order they were added. The id indexer uses Single, so ids must be
    /// unique and must exist, while Contains and IndexOf report a missing id as false or -1.
    /// </summary>
    private sealed class ServiceSettings : ISettings
    {
        private readonly List<Setting> _items = [];

        public ServiceSettings With((string Id, string Value)[] values)
        {
            foreach (var (id, value) in values)
            {
                this[id].Value = value;
            }
            return this;
        }

        public int Count => _items.Count;
        public ISetting this[int index] => _items[index];
        public ISetting this[string id] => _items.Single(item => item.Id == id);
        public bool Contains(string id) => _items.Any(item => item.Id == id);
        public int IndexOf(string id) => _items.FindIndex(item => item.Id == id);
        public IEnumerator<ISetting> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Add(string id, string display_name, string tooltip, SettingEditors editor, TextBoxValidations textbox_validation,
            string value, string default_value, IEnumerable<string> lookup_values, string checked_value, string unchecked_value)
        {
            // Value starts out equal to the default; this method always returns true, and the
            // text, password and list helpers pass "true"/"false" as the checked and unchecked
            // strings.
            _items.Add(new Setting
            {
                Id = id, DisplayName = display_name, Tooltip = tooltip, SettingEditor = editor, TextBoxValidation = textbox_validation,
                Value = value, DefaultValue = default_value, LookupValues = lookup_values, CheckedValue = checked_value, UncheckedValue = unchecked_value
            });
            return true;
        }

        public bool AddTextSetting(string id, string display_name, string tooltip, TextBoxValidations textbox_validation = TextBoxValidations.NoValidation, string default_value = "") =>
            Add(id, display_name, tooltip, SettingEditors.TextBoxSettingEditor, textbox_validation, default_value, default_value, [], "true", "false");

        public bool AddPasswordSetting(string id, string display_name, string tooltip, string default_value = "") =>
            Add(id, display_name, tooltip, SettingEditors.PasswordSettingEditor, TextBoxValidations.NoValidation, default_value, default_value, [], "true", "false");

        public bool AddListSetting(string id, string display_name, string tooltip, string default_value, IEnumerable<string> lookup_values) =>
            Add(id, display_name, tooltip, SettingEditors.ComboBoxSettingEditor, TextBoxValidations.NoValidation, default_value, default_value, lookup_values, "true", "false");

        /// <summary>
        /// Both Value and DefaultValue start at the checked or unchecked string, e.g.
        /// checked_by_default true with "Y"/"N" gives "Y".
        /// </summary>
        public bool AddCheckBoxSetting(string id, string display_name, string tooltip, string checked_value, string unchecked_value, bool checked_by_default) =>
            Add(id, display_name, tooltip, SettingEditors.CheckBoxSettingEditor, TextBoxValidations.NoValidation,
                checked_by_default ? checked_value : unchecked_value, checked_by_default ? checked_value : unchecked_value, [], checked_value, unchecked_value);
    }
}
