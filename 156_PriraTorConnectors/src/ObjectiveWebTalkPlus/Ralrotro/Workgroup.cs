/*
 * Describes a workgroup record: its id, name, disabled flag, a "Work to be Allocated" value and a
 * visibility flag. The constants give the field names used for the flag and that value.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro;

/// <summary>
///     ObjectData Record Type definition for RALROTRO "Workgroup".
/// </summary>
internal record Workgroup : IObjectId
{
    public const string IsDisabledField = "Is Disabled";
    public const string WorkToBeAllocatedField = "Work to be Allocated";

    public required string Id { get; init; }
    public required string Name { get; init; }
    public required bool IsDisabled { get; init; }
    public required string WorkToBeAllocated { get; init; }
    public required bool CanUserSee { get; init; }
}
