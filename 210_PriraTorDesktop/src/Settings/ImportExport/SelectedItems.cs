/*
 * Names of the items chosen for a per-item import, one list per category; an empty list skips that
 * category.
 */
namespace PriraTor.Desktop.Settings.ImportExport;

sealed class SelectedItems
{
    public required List<string> ConnectionProfiles { get; init; }
    public required List<string> Jobs { get; init; }
    public required List<string> Kfis { get; init; }
    public required List<string> Uploads { get; init; }
    public required List<string> Routes { get; init; }
    public required List<string> Reports { get; init; }
    public required List<string> Barcodes { get; init; }
    /// <summary>
    /// Lookup names without an extension; the importer appends .txt.
    /// </summary>
    public required List<string> Lookups { get; init; }
}
