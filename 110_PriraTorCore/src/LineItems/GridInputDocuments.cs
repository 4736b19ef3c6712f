/*
 * Wraps a caller-supplied list of grid input document configurations with lookups, edits and
 * saving. The list reference is kept, not copied, so Add, Delete, Update and Clear change the
 * caller's list directly and only in memory. SaveChanges then runs the injected store-settings
 * command. Names match case-insensitively under the current culture, and Uids match ordinal
 * case-insensitively.
 */
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.LineItems;

public class GridInputDocuments : IGridInputDocuments
{
    private readonly IStoreSettingsCommand _storeSettingsCommand;
    private readonly IList<GridInputDocumentConfiguration> _documents;
    private readonly ILogger _logger;

    public GridInputDocuments(
        IStoreSettingsCommand store_settings_command,
        IList<GridInputDocumentConfiguration> input_documents,
        ILogger logger)
    {
        _storeSettingsCommand = store_settings_command;
        _documents = input_documents;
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
    /// Throws InvalidOperationException when no name matches; ItemOrNullByName returns null
    /// instead.
    /// </summary>
    public GridInputDocumentConfiguration ItemByName(string name)
    {
        return _documents.First(document =>
            string.Equals(document.Name, name, StringComparison.CurrentCultureIgnoreCase));
    }

    public GridInputDocumentConfiguration? ItemOrNullByName(string name)
    {
        return _documents.FirstOrDefault(document =>
            string.Equals(document.Name, name, StringComparison.CurrentCultureIgnoreCase));
    }

    public GridInputDocumentConfiguration ItemByUid(string uid)
    {
        return _documents.First(document => string.Equals(document.Uid, uid, StringComparison.OrdinalIgnoreCase));
    }

    public void Clear()
    {
        _documents.Clear();
    }

    public void Add(GridInputDocumentConfiguration document)
    {
        // A null or empty Uid is rejected because Update and ItemByUid locate entries by Uid.
        // Duplicate Uids are not checked, so lookups would return the first one.
        if (string.IsNullOrEmpty(document.Uid))
        {
            throw new ArgumentException($"Uid is required");
        }

        _logger.LogDebug($"Adding new grid input document to settings");
        _documents.Add(document);
    }

    public void Delete(GridInputDocumentConfiguration document)
    {
        _logger.LogDebug("Deleting grid input document from settings");
        // Removes the first entry equal to the argument. If none matches, the list is unchanged,
        // yet the information message is still logged.
        _documents.Remove(document);
        _logger.LogInformation("Grid input document was deleted from settings");
    }

    public GridInputDocumentConfiguration Update(GridInputDocumentConfiguration document)
    {
        _logger.LogDebug($"Updating grid input document settings");
        // Finds the stored entry with the same Uid, throwing if it is absent. It then copies the
        // argument's properties onto that entry and returns the stored instance, not the argument.
        GridInputDocumentConfiguration item = ItemByUid(document.Uid);
        document.CopyPropertiesTo(item);
        return item;
    }

    public void SaveChanges()
    {
        _logger.LogDebug($"Saving {typeof(GridInputDocumentConfiguration).Name}s to settings");
        _storeSettingsCommand.Execute();
        _logger.LogInformation($"{typeof(GridInputDocumentConfiguration).Name}s were saved to settings");
    }

    public IEnumerator<GridInputDocumentConfiguration> GetEnumerator()
    {
        return _documents.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return _documents.GetEnumerator();
    }
}
