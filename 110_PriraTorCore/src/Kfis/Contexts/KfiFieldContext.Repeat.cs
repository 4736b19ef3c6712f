/*
 * Part of the field context class that supplies the field's one-based position.
 */
namespace PriraTor.Core.Kfis.Contexts;

using System.Diagnostics;
using Batches;
using PriraTor.Kfis;
using PriraTor.Kfis.Contexts;

[DebuggerDisplay("Index={Index} Name='{Field?.Name}' Value='{State.FieldValue}'")]
public partial class KfiFieldContext : IKfiFieldContext
{
    /// <summary>
    /// One-based position from the zero-based Index, so Index 0 gives Number 1.
    /// </summary>
    public int Number => Index + 1;
}
