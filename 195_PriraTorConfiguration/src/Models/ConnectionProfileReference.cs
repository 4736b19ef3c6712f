namespace PriraTor.Configuration.Models;

/// <summary>
/// This class holds a 'pointer' to a v5 Connection Profile which can either be by their unique id (UID) or their name.
/// Ideally you'd store the profile's UID as that id is unique. Storing the name isn't advised, but it's possible.
/// </summary>
///
/// <remarks>
/// The advantage of using the name is two fold:
/// <list type="number">
/// <item>End users can select different profiles via the UI</item>
/// <item>The name of the profile <i>can</i> resolve to a @(Profile) field.</item>
/// </list>
/// </remarks>
public class ConnectionProfileReference : IDeepCloneable<ConnectionProfileReference>
{
    /// <summary>
    /// Any of these may be set. The shallow copy in DeepClone is enough because every member is a
    /// bool or a string.
    /// </summary>
    public bool UseDynamicName { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Uid { get; set; } = string.Empty;

    /// <summary>
    /// A reference counts as assigned when either the name or the UID is non-empty. Both empty
    /// means no profile is referenced.
    /// </summary>
    public bool IsAssigned => !string.IsNullOrEmpty(Name) || !string.IsNullOrEmpty(Uid);

    public ConnectionProfileReference DeepClone() => (ConnectionProfileReference)MemberwiseClone();
}
