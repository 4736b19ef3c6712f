/*
 * Records whether a field's value came from nowhere, from automatic capture or from manual entry,
 * plus a sub-source for the last two; the static factories build each case.
 */
namespace PriraTor.Kfis.Models;

/// <summary>
/// Tracks the origin of a field's value.
/// </summary>
public class FieldSourceInformation
{
    public ValueSources ValueSource { get; set; }

    public AutomaticValueSources AutomaticValueSource { get; set; }

    public ManualValueSources ManualValueSource { get; set; }

    public static FieldSourceInformation None()
    {
        return new FieldSourceInformation
        {
            ValueSource = ValueSources.None
        };
    }
    
    /// <summary>
    /// Sets only the automatic sub-source, so ManualValueSource keeps its default.
    /// </summary>
    public static FieldSourceInformation Automatic(AutomaticValueSources automatic_value_source = AutomaticValueSources.Unknown)
    {
        return new FieldSourceInformation
        {
            ValueSource = ValueSources.Automatic,
            AutomaticValueSource = automatic_value_source
        };
    }

    public static FieldSourceInformation Manual(ManualValueSources manual_value_source = ManualValueSources.Unknown)
    {
        return new FieldSourceInformation
        {
            ValueSource = ValueSources.Manual,
            ManualValueSource = manual_value_source
        };
    }

    /// <summary>
    /// MemberwiseClone copies the three properties one-for-one, so setting a property on the clone
    /// leaves the original unchanged.
    /// </summary>
    public FieldSourceInformation Clone()
    {
        return (FieldSourceInformation)MemberwiseClone();
    }
}
