using System.Collections.Concurrent;
using PriraTor.Desktop.IO.UI;

namespace Desktop.Tests.Desktop;

/// <summary>
/// The folder chooser's tree walk (ChooseSubfolder_Dialog fills it): with all subfolders it lists the
/// nested folders too; with the first level only, just the folders directly under the parent.
/// </summary>
public sealed class FolderTreeFillerTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("foldertree-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    private List<string> Walk(bool include_all_subfolders)
    {
        var names = new ConcurrentQueue<string>();
        using var done = new ManualResetEventSlim();
        Assert.True(new FolderTreeFiller(_root, include_all_subfolders, "*.*").Fill(node =>
        {
            if (node == null) done.Set();
            else names.Enqueue(node.FolderName);
        }));
        Assert.True(done.Wait(10000));
        return names.ToList();
    }

    [Fact]
    public void The_first_level_only_walk_lists_no_nested_folder()
    {
        Directory.CreateDirectory(Path.Combine(_root, "2024", "March"));
        Directory.CreateDirectory(Path.Combine(_root, "2025"));

        Assert.Equal(["2024", "March", "2025"], Walk(true));
        Assert.Equal(["2024", "2025"], Walk(false));
    }
}
