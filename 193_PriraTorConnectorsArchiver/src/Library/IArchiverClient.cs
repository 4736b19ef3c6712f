/*
 * Contract for an archive client as used by the connector: path and folder details, field names,
 * adding a document and applying settings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Connectors.Archiver.Library.Models;

namespace PriraTor.Connectors.Archiver.Library;

/// <summary>
/// Asynchronous operations that produce a ClientResult.
/// </summary>
public delegate Task<ClientResult> ParamsAction();

public delegate Task<ClientResult<T>> ParamsAction<T>();

public interface IArchiverClient
{
    string ArchivePath { get; }
    bool Initialised { get; }
    string IndexPath { get; }
    string DocumentFolderName { get; }
    string DocumentFolderPath { get; }
    List<string> Fieldnames { get; }
    uint LastUploadIndex { get; }
    /// <summary>
    /// On success, Value holds the number the upload action records as the document ID.
    /// </summary>
    ClientResult<uint> AddDocument(string document_path, string index_file_path, Dictionary<string, string?> fields, ArchiveSettings settings);
    ClientResult<bool> IsExistingArchive(string path);
    ClientResult EnsureSettings(ArchiveSettings? archive_settings = null);
}
