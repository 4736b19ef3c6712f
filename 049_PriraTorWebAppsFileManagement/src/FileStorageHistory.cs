/*
 * Adapts a stored file DTO's history list to the history interface: enumeration wraps each event
 * DTO, and Add appends a new DTO built from the event.
 */
using System.Collections;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.FileManagement;

internal class FileStorageHistory : IHistory
{
    private readonly StoredFileDto _dto;

    public FileStorageHistory(StoredFileDto dto)
    {
        _dto = dto;
        // Makes sure the list exists so Count, Add and enumeration can use it directly.
        _dto.History ??= [];
    }

    public IEnumerator<IHistoryEvent> GetEnumerator()
    {
        return _dto.History.Select(h => new FileStorageHistoryEvent(h)).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public int Count
    {
        get { return _dto.History.Count; }
    }

    public void Add(IHistoryEvent? @event)
    {
        var dto = new StoredFileHistoryEventDto(@event);
        _dto.History.Add(dto);
    }
}
