using System.Drawing;

namespace PriraTor.Kfis.Models;

/// <summary>
/// Immutable match result for a single discovery match.
/// </summary>
public sealed class FieldDiscoveryResult
{
    /// <summary>
    /// Holds one discovery match; all members are required and set only at creation.
    /// </summary>
    public required int PageNumber { get; init; }

    public required Rectangle SearchArea { get; init; }

    public required string Text { get; init; }

    public required Rectangle Area { get; init; }

    public required int Confidence { get; init; }

    public required string ProfileName { get; init; }
}
