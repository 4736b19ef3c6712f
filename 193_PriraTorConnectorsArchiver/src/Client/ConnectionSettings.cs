/*
 * Holds the archive folder path read from the connection settings.
 */
namespace PriraTor.Connectors.Archiver.Client;

internal record ConnectionSettings
{
    public string? ArchivePath { get; init; }
}
