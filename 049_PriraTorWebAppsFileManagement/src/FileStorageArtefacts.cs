/*
 * Presents a stored file DTO's artefact list as an artefact collection, wrapping each DTO entry in
 * a StoredFileArtefact bound to the file store when it is read. Count and removal work on the DTO
 * list directly, so changes show up in later enumerations.
 */
using System.Collections;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;

namespace PriraTor.WebApps.FileManagement;

internal class FileStorageArtefacts : IArtefactCollection
{
    private readonly StoredFileDto _dto;
    private readonly IFileStore _fileStore;
    
    public FileStorageArtefacts(StoredFileDto dto, IFileStore fileStore)
    {
        _dto = dto;
        _fileStore = fileStore;
    }

    public IEnumerator<IArtefact> GetEnumerator()
    {
        return _dto.Artefacts.Select(d => new StoredFileArtefact(d, _fileStore)).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public int Count
    {
        get { return _dto.Artefacts.Count; }
    }

    public IArtefact Create(string filename)
    {
        return new StoredFileArtefact(_dto, filename, _fileStore);
    }

    public IArtefact Create(IArtefactInfo info)
    {
        throw new InvalidOperationException();
    }

    public bool Remove(IArtefact artefact)
    {
        _dto.Artefacts.RemoveAll(a => a.Id == Guid.Parse(artefact.Info.Id));
        return true;
    }

    /// <summary>
    /// The id must parse as a Guid and match exactly one artefact; otherwise Guid.Parse or Single
    /// throws.
    /// </summary>
    public IArtefact this[string id] =>
        new StoredFileArtefact(_dto.Artefacts.Single(dto => dto.Id == Guid.Parse(id)), _fileStore);
}
