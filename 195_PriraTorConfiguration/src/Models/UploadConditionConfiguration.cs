/*
 * Holds an upload condition's action type, comparison type, comparison text and input value;
 * DeepClone gives the copy its own InputValue.
 */
namespace PriraTor.Configuration.Models;

public sealed class UploadConditionConfiguration
{
    public UploadConditionActionTypes ActionType { get; set; }
    public UploadConditionComparisonTypes ComparisonType { get; set; }
    public string ComparisonValue { get; set; } = string.Empty;

    public UploadInputValue InputValue { get; set; } = new();

    public UploadConditionConfiguration DeepClone()
    {
        var copy = (UploadConditionConfiguration)MemberwiseClone();
        copy.InputValue = this.InputValue.DeepClone();
        return copy;
    }
}
