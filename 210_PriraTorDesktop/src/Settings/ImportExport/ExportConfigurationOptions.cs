/*
 * Carries the choices for an export: transfer type, target folder and config file path, whether to
 * clear existing contents, and which optional parts to include.
 */
namespace PriraTor.Desktop.Settings.ImportExport;

sealed class ExportConfigurationOptions
{
    public required TransferType TransferType { get; init; }
    public required string TargetFolder { get; init; } = null!;
    public required string TargetConfigFilePath { get; init; } = null!;
    public required bool ClearExistingContents { get; init; }
    public required bool TransferCustomSeparators { get; init; }
    public required bool TransferJobButtons { get; init; }
    public required bool TransferKfiTemplates { get; init; }
    public required bool TransferAnnotations { get; init; }
    public required bool TransferDictionaries { get; init; }
    public required bool TransferResources { get; init; }
}
