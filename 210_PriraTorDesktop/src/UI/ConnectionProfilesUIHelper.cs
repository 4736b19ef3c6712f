// Written for the build (no shipped file holds it): the connection-profile choice that the KFI, KFI field, upload,
// grid and route editors offer in their property grids ("(None)", "(Dynamic)" and the global connection profiles
// for the selected connector), and the ConnectionProfileReference that a choice is saved as.
using PriraTor.Configuration.Models;
using PriraTor.Core.Integrations;
using PriraTor.Core.Settings;

namespace PriraTor.Desktop.UI;

public sealed class ConnectionProfileItem
{
    private const string NONE_UID = "{none}";
    private const string DYNAMIC_UID = "{dynamic}";

    /// <summary>No global profile: the editor's own connection settings are used.</summary>
    public static ConnectionProfileItem None { get; } = new ConnectionProfileItem(NONE_UID, string.Empty, "(None)");

    /// <summary>The profile is found by name when the job runs (the name may come from a placeholder).</summary>
    public static ConnectionProfileItem Dynamic { get; } = new ConnectionProfileItem(DYNAMIC_UID, string.Empty, "(Dynamic)");

    public ConnectionProfileItem(string uid, string name, string display_name)
    {
        Uid = uid;
        Name = name;
        DisplayName = display_name;
    }

    public string Uid { get; }

    public string Name { get; }

    public string DisplayName { get; }

    public bool IsNone => ReferenceEquals(this, None);

    public bool IsDynamic => ReferenceEquals(this, Dynamic);

    public override string ToString() => DisplayName;
}

public sealed class ConnectionProfilesUIHelper
{
    private readonly IApplicationSettingsProvider _settingsProvider;

    public ConnectionProfilesUIHelper(IApplicationSettingsProvider settings_provider)
    {
        _settingsProvider = settings_provider;
    }

    /// <summary>
    /// The choices for a connector: None, Dynamic, then each global profile whose connector (an alias's through
    /// the profile it names) is target_id; and the choice that reference points at (None when it points at
    /// nothing listed).
    /// </summary>
    public ConnectionProfilesAndSelection GetProfilesAndSelectionForTarget(
        string target_id, ConnectionProfileReference reference)
    {
        var items = new List<ConnectionProfileItem> { ConnectionProfileItem.None, ConnectionProfileItem.Dynamic };
        var profiles = _settingsProvider.AppConfig?.ConnectionProfiles;

        if (profiles != null)
        {
            var lookup = new ConnectionProfileLookup(profiles);
            foreach (var profile in profiles)
            {
                var resolved = lookup.FindAndResolveAlias(profile.Meta.Uid);
                if (resolved != null && string.Equals(resolved.TargetId, target_id, StringComparison.InvariantCultureIgnoreCase))
                    items.Add(new ConnectionProfileItem(profile.Meta.Uid, profile.Name, profile.Name));
            }
        }

        ConnectionProfileItem selected = ConnectionProfileItem.None;
        if (reference != null)
        {
            if (reference.UseDynamicName)
                selected = ConnectionProfileItem.Dynamic;
            else if (!string.IsNullOrEmpty(reference.Uid))
                selected = items.Skip(2).FirstOrDefault(i => string.Equals(i.Uid, reference.Uid, StringComparison.InvariantCultureIgnoreCase)) ?? ConnectionProfileItem.None;
            else if (!string.IsNullOrEmpty(reference.Name))
                selected = items.Skip(2).FirstOrDefault(i => string.Equals(i.Name, reference.Name, StringComparison.CurrentCultureIgnoreCase)) ?? ConnectionProfileItem.None;
        }

        return new ConnectionProfilesAndSelection(items, selected);
    }

    /// <summary>The reference saved for a choice; for Dynamic, the name typed beside it.</summary>
    public ConnectionProfileReference GetReferenceFromSelection(ConnectionProfileItem item, string dynamic_name)
    {
        if (item == null || item.IsNone)
            return new ConnectionProfileReference();

        if (item.IsDynamic)
            return new ConnectionProfileReference { UseDynamicName = true, Name = dynamic_name ?? string.Empty };

        return new ConnectionProfileReference { Uid = item.Uid, Name = item.Name };
    }
}

/// <summary>
/// The connection-profile choices for a connector and the one a reference points at. The editors read the list as
/// Items or Profiles and the choice as Selected, Selection or SelectedProfile; it also deconstructs as (items, selected).
/// </summary>
public sealed record ConnectionProfilesAndSelection(IList<ConnectionProfileItem> Items, ConnectionProfileItem Selected)
{
    public IList<ConnectionProfileItem> Profiles => Items;

    public ConnectionProfileItem Selection => Selected;

    public ConnectionProfileItem SelectedProfile => Selected;
}
