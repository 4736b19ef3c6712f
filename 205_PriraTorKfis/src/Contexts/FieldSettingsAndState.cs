/*
 * An immutable field context that pairs a field's position with its configuration and its
 * processing state.
 */
using System;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis.Contexts;

public class FieldSettingsAndState : IKfiFieldContext
{
    public int Index { get; }
    /// <summary>
    /// Index is zero-based and Number is one-based, so index 0 is field number 1.
    /// </summary>
    public int Number => Index + 1;
    public KfiFieldConfiguration FieldConfiguration { get; }

    public IProcessingFieldState State { get; }

    /// <summary>
    /// A null configuration or state throws ArgumentNullException; the index is stored as given,
    /// with no range check.
    /// </summary>
    public FieldSettingsAndState(int index, KfiFieldConfiguration field, IProcessingFieldState state)
    {
        this.Index = index;
        this.FieldConfiguration = field ?? throw new ArgumentNullException(nameof(field));
        this.State = state ?? throw new ArgumentNullException(nameof(state));
    }
}
