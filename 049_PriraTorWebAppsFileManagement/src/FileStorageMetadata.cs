/*
 * Presents a stored file's metadata as an IMetadataCollection, keeping each item as bytes
 * serialized by the type reader in the DTO's Metadata list, keyed by item id. Writes serialize at
 * once, and every lookup or enumeration deserializes again from those bytes.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Serialization.Readers;

namespace PriraTor.WebApps.FileManagement;

[ExcludeFromCodeCoverage]
internal class FileStorageMetadata : IMetadataCollection
{
    private readonly StoredFileDto _dto;
    private readonly ITypeReader<IMetaDataItem> _typeReader;

    public FileStorageMetadata(StoredFileDto dto, ITypeReader<IMetaDataItem> typeReader)
    {
        _dto = dto;
        _typeReader = typeReader;
    }

    public void Set(IMetadataCollection collection)
    {
        // Clearing first makes Set a full replacement rather than a merge.
        _dto.Metadata.Clear();
        // An import without a metadata file hands on no collection: the file then has none.
        if (collection == null) return;
        foreach (IMetaDataItem metadata in collection)
        {
            Add(metadata);
        }
    }

    public IEnumerator<IMetaDataItem> GetEnumerator()
    {
        // Each entry is looked up again by its key, so if two entries share a key, both yield the
        // first one's item.
        return _dto.Metadata.Select(dto => GetItem(dto.Key)).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Counts raw entries, so duplicate keys are counted separately.
    /// </summary>
    public int Count => _dto.Metadata.Count;

    /// <summary>
    /// Builds a snapshot list; later changes are not reflected in it.
    /// </summary>
    public IReadOnlyCollection<IMetaDataItem> Values => this.ToList().AsReadOnly();

    public IMetaDataItem? this[string id]
    {
        get => GetItem(id);
        set => SetItem(id, value!);
    }

    private void SetItem(string id, IMetaDataItem value)
    {
        byte[] bytes;
        using (MemoryStream stream = new())
        {
            _typeReader.Write(value, stream);
            bytes = stream.ToArray();
        }

        // Overwrites the first entry with this key in place, or appends one, so the indexer adds
        // no duplicate key.
        StoredFileMetadataDto? dto = _dto.Metadata.Find(dto => dto.Key == id);
        if (dto == null)
        {
            dto = new StoredFileMetadataDto { Key = id };
            _dto.Metadata.Add(dto);
        }

        dto.Value = bytes;
    }

    private IMetaDataItem? GetItem(string id)
    {
        StoredFileMetadataDto? dto = _dto.Metadata.Find(dto => dto.Key == id);

        if (dto == null)
            return null;

        using MemoryStream stream = new(dto.Value);

        return _typeReader.Read(stream);
    }

    public void Add(IMetaDataItem metadata)
    {
        using MemoryStream stream = new();
        _typeReader.Write(metadata, stream);

        // Appends without checking for an existing key, unlike the indexer setter.
        _dto.Metadata.Add(new StoredFileMetadataDto
        {
            Key = metadata.Id,
            Value = stream.ToArray()
        });
    }

    public void Remove(string id)
    {
        // Drops every entry with this key, duplicates included.
        _dto.Metadata.RemoveAll(dto => dto.Key == id);
    }

    public void Remove(IMetaDataItem item)
    {
        Remove(item.Id);
    }

    public void RemoveAll()
    {
        _dto.Metadata.RemoveAll(dto => true);
    }
}
