/*
 * Checks the early paths of MoveWithLocking that are settled before any locked copy is made. Each
 * test uses its own temporary folder, deleted on Dispose. The tests cover moving a file into the
 * folder it is already in, mapping a file onto itself, and a missing source.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.IO;
using PriraTor.IO.Windows;

namespace Integrations.Tests._248_PriraTorIOWindows;

/// <summary>
/// The locked copy itself uses Windows file security; these are the paths decided before it.
/// </summary>
public sealed class MoveWithLockingTests : IDisposable
{
    private readonly DirectoryInfo _folder = Directory.CreateTempSubdirectory();

    public void Dispose() => _folder.Delete(true);

    [Fact]
    public void Moving_a_file_into_its_own_folder_is_a_successful_no_op()
    {
        var path = Path.Combine(_folder.FullName, "a.pdf");
        File.WriteAllText(path, "content");

        // The target folder is the file's own folder, so the move succeeds and the file keeps its
        // content.
        var result = new MoveWithLocking(NullLogger.Instance).MoveFileUsingLocking(path, _folder.FullName);

        Assert.Equal(FileSystemResult.Success, result);
        Assert.Equal("content", File.ReadAllText(path));
    }

    [Fact]
    public void Mappings_of_files_onto_themselves_move_nothing()
    {
        var path = Path.Combine(_folder.FullName, "a.pdf");
        File.WriteAllText(path, "content");

        var result = new MoveWithLocking(NullLogger.Instance)
            .MoveFilesUsingLocking([new Mapping<string, string>(path, path)], out var rolled_back);

        Assert.Equal(FileSystemResult.Success, result.FileSystemResult);
        Assert.False(rolled_back);
        Assert.True(File.Exists(path));
    }

    [Fact]
    public void Missing_source_stops_the_move_before_anything_changes()
    {
        var missing = Path.Combine(_folder.FullName, "missing.pdf");
        var target = Path.Combine(_folder.FullName, "out", "missing.pdf");

        var result = new MoveWithLocking(NullLogger.Instance)
            .MoveFilesUsingLocking([new Mapping<string, string>(missing, target)], out var rolled_back);

        Assert.Equal(FileSystemResult.FileNotFoundInSource, result.FileSystemResult);
        // The result names the file that could not be found.
        Assert.Equal(missing, result.ProblemFile);
        // rolled_back is true even though nothing had been moved yet.
        Assert.True(rolled_back);
        // The target's out folder is never created, since the move stops before any change is
        // made.
        Assert.False(Directory.Exists(Path.GetDirectoryName(target)));
    }
}
