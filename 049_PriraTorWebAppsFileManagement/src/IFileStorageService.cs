// Written for the build: reads a stored file's artefact (its thumbnail, for 024's thumbnail requests)
// through the file-storage repository, and hands the stages of 056 a stored file.
namespace PriraTor.WebApps.FileManagement;

public interface IFileStorageService
{
    /// <summary>Copies the artefact <paramref name="artefactId"/> of the file <paramref name="fileId"/> into <paramref name="destination"/> and rewinds it.</summary>
    Task ReadArtefact(Guid fileId, Guid artefactId, Stream destination, CancellationToken cancellationToken);

    /// <summary>The stored file <paramref name="fileId"/> (the export and condition stages of 056), or null when there is none.</summary>
    Task<IFile> Get(Guid fileId, CancellationToken cancellationToken = default);
}

public class FileStorageService : IFileStorageService
{
    private readonly IFileStorageRepository _files;

    public FileStorageService(IFileStorageRepository files)
    {
        _files = files;
    }

    public async Task ReadArtefact(Guid fileId, Guid artefactId, Stream destination, CancellationToken cancellationToken)
    {
        var file = _files.Get(fileId);
        var artefact = file.Artefacts.FirstOrDefault(a => Guid.TryParse(a.Info.Id, out var id) && id == artefactId)
            ?? throw new FileNotFoundException($"File {fileId} has no artefact {artefactId}.");

        await using var source = artefact.Open();
        await source.CopyToAsync(destination, cancellationToken);
        destination.Position = 0;
    }

    public Task<IFile> Get(Guid fileId, CancellationToken cancellationToken = default) => Task.FromResult(_files.Get(fileId));
}
