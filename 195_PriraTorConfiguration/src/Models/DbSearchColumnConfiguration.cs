/*
 * Describes one column of a database search: its name, labels, type, visibility and last-used
 * search values.
 */
namespace PriraTor.Configuration.Models;

/// <summary>
/// Defines how an enabled/configured database search behaves.
/// </summary>
public sealed class DbSearchColumnConfiguration
{
    /// <summary>
    /// Shallow copy; strings are immutable, so changing the clone's text properties does not affect
    /// the original.
    /// </summary>
    public DbSearchColumnConfiguration DeepClone() => (DbSearchColumnConfiguration)MemberwiseClone();

    public bool AllowSearching { get; set; }
    public DbCaseTypes ColumnCase { get; set; }
    public DbDataTypes ColumnType { get; set; } = DbDataTypes.DbVarChar;
    public string DisplayName { get; set; } = string.Empty;
    public bool IncludeInOutput { get; set; }
    public string Name { get; set; } = string.Empty;
    public string PreviousOperator { get; set; } = string.Empty;
    public string PreviousSearch { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to -1, not 0, so a position of zero or more has been set explicitly.
    /// </summary>
    public int SearchPosition { get; set; } = -1;
    public bool ShowInResults { get; set; }
    public DbColumnStates State { get; set; }
}
