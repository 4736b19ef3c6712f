/*
 * Immutable record pairing a required name and description with an ICommand.
 */
using System.Windows.Input;

namespace PriraTor.Desktop.UI.Wpf.Options;

internal record MigrationToolViewModel
{
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required ICommand Command { get; init; }
}
