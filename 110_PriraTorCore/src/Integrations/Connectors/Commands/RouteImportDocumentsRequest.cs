/*
 * Import routing request naming the import directory plus the files to import and the files to
 * delete.
 */
namespace PriraTor.Core.Integrations.Connectors.Commands;

internal record RouteImportDocumentsRequest : ConnectorActionRequest
{
    public required string ImportDirectory { get; init; }

    public required IReadOnlyList<string> FilesToImport { get; init; }

    public required IReadOnlyList<string> FilesToDelete { get; init; }
}
