/*
 * Exposes a stored file DTO's attachments as an attachment collection backed by the file store.
 * Lookups by id build StoredFileAttachment wrappers and cache them per Guid, while enumeration
 * builds fresh wrappers each time and does not use the cache. Removal deletes the attachment's
 * file from disk, drops its cache entry and takes it out of the DTO list.
 */
using System.Collections;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;

namespace PriraTor.WebApps.FileManagement;

internal class FileStorageAttachments : IAttachmentCollection
{
    private readonly StoredFileDto _dto;
    private readonly IFileStore _fileStore;
    private readonly Dictionary<Guid, IAttachment> _cache;

    public FileStorageAttachments(StoredFileDto dto, IFileStore fileStore)
    {
        _dto = dto;
        _fileStore = fileStore;

        _cache = new Dictionary<Guid, IAttachment>();
    }

    public IEnumerator<IAttachment> GetEnumerator()
    {
       return _dto.Attachments.Select(a => new StoredFileAttachment(a, _fileStore)).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public int Count
    {
        get { return _dto.Attachments.Count; }
    }

    public IAttachment Create(string filename, Guid? id = null)
    {
        return new StoredFileAttachment(_dto, filename, _fileStore, id);
    }

    public bool Remove(IAttachment attachment)
    {
        // Returns false without changing anything when the id is not a Guid, no DTO has that id,
        // or that DTO's path is null.
        if (!Guid.TryParse(attachment.Info.Id, out var id))
        {
            return false;
        }
        
        var dto = _dto.Attachments.Find(dto => dto.Id == id);
        var path = dto?.Path;

        if (path == null)
        {
            return false;
        }
        
        var fi = new FileInfo(path);
        if (fi.Exists)
        {
            fi.Delete();
        }

        // Dropping the cache entry stops the indexer from returning a wrapper for an attachment
        // that has already been removed.
        _cache.Remove(id);
        return _dto.Attachments.Remove(dto);
    }

    public IAttachment? this[string id]
    {
        get
        {
            if (!Guid.TryParse(id, out var key))
            {
                return null;
            }
            
            // Repeat lookups of the same id return the same instance.
            if (_cache.ContainsKey(key))
            {
                return _cache[key];
            }

            var dto = _dto.Attachments.FirstOrDefault(d => d.Id == key);
            
            if (dto is null)
            {
                return null;
            }
            
            var attachment = new StoredFileAttachment(dto, _fileStore);
            _cache.Add(dto.Id, attachment);
            
            return attachment;
        }
    }
}
