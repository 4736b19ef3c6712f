/*
 * Wraps a caller-supplied list of grid output document configurations with lookups, edits and
 * saving. The list reference is held as given, so Add, Delete, Update and Clear act directly on
 * the caller's list and only in memory. SaveChanges runs the injected store-settings command
 * afterwards. Name lookups ignore case under the current culture, while Uid lookups ignore case
 * ordinally.
 */
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.LineItems;

public class GridOutputDocuments : IGridOutputDocuments
{
    private readonly IStoreSettingsCommand _storeSettingsCommand;
    private readonly IList<GridOutputDocumentConfiguration> _documents;
    private readonly ILogger _logger;

    public GridOutputDocuments(
        IStoreSettingsCommand store_settings_command,
        IList<GridOutputDocumentConfiguration> output_documents,
        ILogger logger)
    {
        _storeSettingsCommand = store_settings_command;
        _documents = output_documents;
        _logger = logger;
    }

    public int Count => _documents.Count;

    public bool ContainsName(string name)
    {
        return _documents.Any(document => string.Equals(document.Name, name, StringComparison.CurrentCultureIgnoreCase));
    }

    public bool ContainsUid(string uid)
    {
        return _documents.Any(document => string.Equals(document.Uid, uid, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Throws InvalidOperationException when no name matches; use ItemOrNullByName to get null
    /// instead.
    /// </summary>
    public GridOutputDocumentConfiguration ItemByName(string name)
    {
        return _documents.First(document =>
            string.Equals(document.Name, name, StringComparison.CurrentCultureIgnoreCase));
    }

    public GridOutputDocumentConfiguration? ItemOrNullByName(string name)
    {
        return _documents.FirstOrDefault(document =>
            string.Equals(document.Name, name, StringComparison.CurrentCultureIgnoreCase));
    }

    public GridOutputDocumentConfiguration ItemByUid(string uid)
    {
        return _documents.First(document => string.Equals(document.Uid, uid, StringComparison.OrdinalIgnoreCase));
    }

    public void Clear()
    {
        _documents.Clear();
    }

    public void Add(GridOutputDocumentConfiguration document)
    {
        // Update and ItemByUid find entries by Uid, so a null or empty Uid is refused. A duplicate
        // Uid is still accepted, and lookups then return the earliest entry.
        if (string.IsNullOrEmpty(document.Uid))
        {
            throw new ArgumentException("Uid is required");
        }

        _logger.LogDebug($"Adding new grid output document to settings");
        _documents.Add(document);
    }

    public void Delete(GridOutputDocumentConfiguration document)
    {
        _logger.LogDebug("Deleting grid output document from settings");
        // Removes the first entry equal to the argument. An unmatched argument leaves the list
        // unchanged, but the information message is logged anyway.
        _documents.Remove(document);
        _logger.LogInformation("Grid output document was deleted from settings");
    }

    public GridOutputDocumentConfiguration Update(GridOutputDocumentConfiguration document)
    {
        _logger.LogDebug($"Updating grid output document settings");
        // Throws if no stored entry has this Uid. Otherwise the argument's properties are copied
        // onto the stored entry, and that stored instance is returned.
        GridOutputDocumentConfiguration item = ItemByUid(document.Uid);
        document.CopyPropertiesTo(item);
        return item;
    }

    public void SaveChanges()
    {
        _logger.LogDebug($"Saving {typeof(GridOutputDocumentConfiguration).Name}s to settings");
        _storeSettingsCommand.Execute();
        _logger.LogInformation($"{typeof(GridOutputDocumentConfiguration).Name}s were saved to settings");
    }

    public IEnumerator<GridOutputDocumentConfiguration> GetEnumerator()
    {
        return _documents.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return _documents.GetEnumerator();
    }
}
