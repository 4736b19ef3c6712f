namespace PriraTor.Core.Kfis.Persistence;

/// <summary>
/// Represents a KFI global variable, holding its identifier, value, and
/// modification timestamp.
/// </summary>
/// <param name="Id">The identifier of the global variable.</param>
/// <param name="Value">The current value of the global variable.</param>
/// <param name="Modified">The date and time when the global variable was last
/// updated.</param>
public record KfiGlobal(int Id, string Value, DateTimeOffset Modified);
