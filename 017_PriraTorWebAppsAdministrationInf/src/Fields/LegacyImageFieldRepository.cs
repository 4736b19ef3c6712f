using AutoMapper;
using PriraTor.WebApps.Administration.Fields;
using System.IO.Abstractions;
using System.Text.RegularExpressions;

namespace PriraTor.WebApps.Administration.Infrastructure.Fields;

/// <summary>
/// the fields table ends up referencing the actual image directly
/// once we remove the byte[] then that reference becomes invalid
/// so we either have to:
/// migrate it into the db (currently has no system fs to migrate it with as its all memory or fs mix )
/// move the field table into cosmos
/// create a wrapper around it to imitate it has the same expectations (this class)
///
/// because it's only images that need special handling we might as well only add those to the existing structure
/// images in the filesystem will be named with format {guid}.{subtype}.ewaimagefield without the {} it will have - you could check this on an existing install
/// this extra file allows us to identify that it isn't just some random metadata in that location
///
/// it'd be good to instead write a new ImageFieldRepository to handle both but thats not super trivial to do & test - especially if I miss an edge-
/// case/use in the code
/// </summary>
public class LegacyImageFieldRepository : IImageFieldRepository
{
    private readonly IDirectoryInfo _baseDirectory;
    private readonly IFileSystem _fileSystem;

    public LegacyImageFieldRepository(string baseDirectory, IFileSystem fileSystem)
    {
        // The directory is not created here; every lookup and Create make sure it exists.
        _baseDirectory = fileSystem.DirectoryInfo.FromDirectoryName(baseDirectory);
        _fileSystem = fileSystem;
    }

    public Task<IImageDetails?> GetDetails(Guid id)
    {
        var matched = getImageFile(id);
        if (matched == null) return Task.FromResult<IImageDetails?>(null);

        // Splits the file name into id and subtype, e.g. a name ending .png.ewaimagefield gives
        // Mime image/png.
        var matched2 = Regex.Match(matched.Name, @"(?<id>[a-f0-9-]+).(?<mime>.+).ewaimagefield");
            
        return Task.FromResult<IImageDetails?>(new ImageFieldDetails
        {
            Id = Guid.Parse(matched2.Groups["id"].Value),
            Mime = "image/" + matched2.Groups["mime"].Value
        });
    }

    public async Task Write(Guid id, Stream source)
    {
        var matched = getImageFile(id);
        if (matched == null) throw new InvalidOperationException("Image does not exist");

        // FileMode.Create truncates any existing content, so a write replaces the whole image.
        await using var fs = matched.Open(FileMode.Create, FileAccess.Write, FileShare.None);
        await source.CopyToAsync(fs);
    }

    public async Task Read(Guid id, Stream target)
    {
        var matched = getImageFile(id);
        if (matched == null) throw new InvalidOperationException("Image does not exist");

        await using var fs = matched.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        await fs.CopyToAsync(target);
    }

    public Task<bool> Delete(Guid id)
    {
        return Task.FromResult(delete(id));
    }

    private bool delete(Guid id)
    {
        var matched = getImageFile(id);
        // A missing image is reported as false rather than as an error.
        if (matched == null) return false;

        matched.Delete();
        return true;
    }

    public async Task<(Guid id, IFileInfo file)> Create(string mime)
    {
        ensureBaseCreated();
        // Everything after image/ becomes the subtype in the file name, e.g. image/png gives png.
        var matched = Regex.Match(mime, @"image/(?<subtype>.+)");

        if (!matched.Success) throw new ArgumentException("Mime type is not a valid image");
        var subtype = matched.Groups["subtype"].Value;
        if (subtype.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || subtype.Contains('\\')) throw new ArgumentException("Mime type is not a valid image");
            
        var id = Guid.NewGuid();
        var file = _fileSystem.FileInfo.FromFileName(Path.Combine(_baseDirectory.FullName, $"{id:D}.{matched.Groups["subtype"].Value}.ewaimagefield"));
        // Creates the empty file now so Write and Read can find it by id; both throw when no file
        // exists.
        file.Create().Dispose();

        return (id, file);
    }

    /// <summary>
    /// IImageFieldRepository's form of Create: only the new image's id.
    /// </summary>
    async Task<Guid> IImageFieldRepository.Create(string mime) => (await Create(mime)).id;

    private void ensureBaseCreated()
    {
        // Refresh first, since Exists reflects the state cached when the info was last read.
        _baseDirectory.Refresh();
        if (!_baseDirectory.Exists) _baseDirectory.Create();
    }

    private IFileInfo? getImageFile(Guid id)
    {
        ensureBaseCreated();
        var matched = _baseDirectory.GetFiles().FirstOrDefault(f => f.Name.StartsWith($"{id:D}")); //assume 1 - there isn't any atomicity / concurrency-safety when creating new images
        if (matched is null) return null;
        // Files without a subtype are renamed before use, so callers get a file in the current
        // naming scheme.
        if (!currentFormat(matched)) upgradeFormat(matched, id);

        return matched;
    }

    /// <summary>
    /// The old file records no type, so unknown is used as the subtype, giving Mime image/unknown.
    /// </summary>
    private void upgradeFormat(IFileInfo matched, Guid id)
    {
        //don't actually have the extension anymore, need additional work to save that however most uesed image types are supported
        matched.MoveTo(Path.Combine(matched.Directory!.FullName, $"{id}.unknown.ewaimagefield"));
    }

    private static bool currentFormat(IFileSystemInfo f)
    {
        return Regex.Match(f.Name, @"[a-f0-9-]+\..+\.ewaimagefield").Success;
    }
}
