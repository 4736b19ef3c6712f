namespace PriraTor.Connectors.iManageWork.Client.Actions;

/// <summary>
/// Describes a client action by id, as three of this part's actions are marked; the connector's
/// RegisterActions registers them (this attribute is the description kept on the class).
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
internal sealed class ActionAttribute : Attribute
{
    public ActionAttribute(string id)
    {
        Id = id;
    }

    public string Id { get; }

    public string? DisplayName { get; set; }

    public string? Description { get; set; }

    /// <summary>
    /// The type of the value the action gives back into the field.
    /// </summary>
    public Type? ResultSetting { get; set; }

    public ActionBrowsing Browsing { get; set; }
}

/// <summary>
/// When the action's browse runs: Instant is straight away, with no settings page first.
/// </summary>
internal enum ActionBrowsing
{
    None,
    Instant,
}

/// <summary>
/// The value a browse or validation action gives back: the text shown in the field.
/// </summary>
internal sealed class Result
{
    public string? Value { get; set; }
}
