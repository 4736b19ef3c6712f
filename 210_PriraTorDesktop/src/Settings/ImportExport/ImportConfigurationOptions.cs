/*
 * Carries the choices for an import. ConfigurationImporter uses SourceFolder as its source root
 * and reads TransferType to choose between a whole-system import and a per-item import.
 */
namespace PriraTor.Desktop.Settings.ImportExport;

sealed class ImportConfigurationOptions
{
    public required TransferType TransferType { get; init; }
    public required string SourceFolder { get; init; } = null!;
    public required string SourceConfigFilePath { get; init; } = null!;
    /// <summary>
    /// Read only on the per-item path, and only when jobs are selected.
    /// </summary>
    public required bool TransferCustomSeparators { get; init; }
    public required bool TransferJobButtons { get; init; }
    public required bool TransferKfiTemplates { get; init; }
    public required bool TransferAnnotations { get; init; }
    public required bool TransferDictionaries { get; init; }
    public required bool TransferResources { get; init; }
}
