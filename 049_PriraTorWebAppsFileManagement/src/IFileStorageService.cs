// Written for the build: reads a stored file's artefact (its thumbnail, for 024's thumbnail requests)
// through the file-storage repository.
namespace PriraTor.WebApps.FileManagement;

public interface IFileStorageService
{
    /// <summary>Copies the artefact <paramref name="artefactId"/> of the file <paramref name="fileId"/> into <paramref name="destination"/> and rewinds it.</summary>
    Task ReadArtefact(Guid fileId, Guid artefactId, Stream destination, CancellationToken cancellationToken);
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
}
