using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// The class is not abstract. A plain SettingBase reports Type as None because the get-only
/// property has no initializer.
/// </summary>
[DataContract]
public class SettingBase
{
    /// <summary>
    /// Unique Id over the entire list.
    /// </summary>
    [DataMember(Name = "id")]
    public required string Id { get; init; }

    /// <summary>
    /// The name of the setting.
    /// </summary>
    [DataMember(Name = "name")]
    public required string Name { get; init; }

    /// <summary>
    /// Tooltip that describes the setting.
    /// </summary>
    [DataMember(Name = "tooltip")]
    public required string Tooltip { get; init; }

    /// <summary>
    /// Visible and Enabled are independent flags, so a setting can be shown while not editable.
    /// </summary>
    [DataMember(Name = "visible")]
    public required bool Visible { get; init; }

    [DataMember(Name = "enabled")]
    public required bool Enabled { get; init; }

    /// <summary>
    /// Validation error that will be displayed in a tooltip if non-empty.
    /// </summary>
    [DataMember(Name = "validationError")]
    public required string ValidationError { get; init; }

    /// <summary>
    /// The editor type to use.
    /// All derived classes must return a non-hidden type that corresponds to their actual derived class type.
    /// </summary>
    [DataMember(Name = "type")]
    public virtual SettingEditorTypes Type { get; }
}
