using System;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.Options;

/// <summary>
/// A connection profile as the profile editor lists it for "redirect to another profile": its name and uid, and
/// whether it is a saved redirect whose profile no longer exists (NotFound), kept so the choice is not dropped.
/// </summary>
internal sealed class ConnectionProfileReferenceModel
{
    public string Name { get; init; } = string.Empty;

    public string Uid { get; init; } = string.Empty;

    public bool NotFound { get; init; }

    public NamedObjectReference<ConnectionProfileConfiguration> ToNamedObjectReference() =>
        new() { Name = Name, Uid = Uid };

    /// <summary>True when the reference names this profile by name or uid (either one, ignoring case).</summary>
    public bool HasSameNameOrUid(NamedObjectReference<ConnectionProfileConfiguration> reference) =>
        string.Equals(Name, reference.Name, StringComparison.CurrentCultureIgnoreCase) ||
        string.Equals(Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase);

    public override string ToString() => NotFound ? $"{Name} (not found)" : Name;
}
