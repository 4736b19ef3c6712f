using PriraTor.Configuration.Models;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Session;
using System.Diagnostics;

namespace PriraTor.Core.Kfis.Contexts;

/// <summary>
/// Number is the one-based form of Index used in placeholder codes.
/// </summary>
[DebuggerDisplay("Index={Index} Name='{Field?.Name}' Value='{State.FieldValue}'")]
public partial class KfiFieldContext : IKfiFieldContext
{
    public required KfiFieldConfiguration FieldConfiguration { get; set; }

    public IKfiFieldUserAction? UserAction { get; set; }

    public int Index { get; set; }

    /// <summary>
    /// Derived from Index, so for example Index 0 gives Number 1.
    /// </summary>
    public int Number => Index + 1;

    public required IKfiFieldSession Session { get; set; }
    public required KfiContext KfiContext { get; set; }
    public required IProcessingFieldState State { get; set; }

    // The interface's default methods, reachable on the class (added for the build: callers hold a
    // KfiFieldContext, not the interface). Declared here they implement the interface's members, so
    // they hand on to the same logic in the interface's extensions (205), not back to the interface.
    public bool HasValidationError() => PriraTor.Kfis.Contexts.Extensions.IKfiFieldContextExtensions.HasValidationError(this);

    public bool NeedsValidation() => PriraTor.Kfis.Contexts.Extensions.IKfiFieldContextExtensions.NeedsValidation(this);

    public string GridFieldValue() => PriraTor.Kfis.Contexts.Extensions.IKfiFieldContextExtensions.GridFieldValue(this);
}
