/*
 * Builds AzureBlobFilesystem from an in-memory configuration holding only the Azurite connection
 * string under HostingOptions:ContainerConnectionString. A path resolver maps "~/x" to "site/x".
 * Directories, streams, files and file infos are then exercised through the abstraction, and one
 * blob is finally confirmed through a separate client.
 */
using Azure.Storage.Blobs;
using Microsoft.Extensions.Configuration;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob;

namespace WebApps.Integrations.Tests.Common;

/// <summary>
/// 037's AzureBlobFilesystem, the web app's file system when it is hosted on Azure (HostingOptions'
/// container connection string), on Azurite: paths resolve into a container, and files written through it
/// are blobs that it lists and reads back.
/// </summary>
public sealed class AzureBlobFilesystemTests : IDisposable
{
    private readonly Azurite _azurite = new();

    public void Dispose() => _azurite.Dispose();

    private sealed class SiteContainer : IPathResolverHelper
    {
        /// <summary>
        /// Trims every leading '~' and '/', so "~/sessions/s1/b.pdf" becomes
        /// "site/sessions/s1/b.pdf". The final check reads this as container "site" and blob
        /// "sessions/s1/b.pdf".
        /// </summary>
        public string Resolve(string path) => "site/" + path.TrimStart('~', '/');
    }

    [Fact]
    public void Files_written_through_the_hosted_file_system_are_blobs_of_the_sites_container()
    {
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["HostingOptions:ContainerConnectionString"] = _azurite.ConnectionString })
            .Build();
        var fs = new AzureBlobFilesystem(new SiteContainer(), configuration);

        var folder = fs.DirectoryInfo.FromDirectoryName("~/sessions/s1");
        Assert.False(folder.Exists);
        fs.Directory.CreateDirectory("~/sessions/s1");
        using (var stream = fs.FileStream.Create("~/sessions/s1/a.txt", FileMode.CreateNew))
            stream.Write("first"u8);
        // A second CreateNew on a name that already exists throws IOException.
        Assert.Throws<IOException>(() => fs.FileStream.Create("~/sessions/s1/a.txt", FileMode.CreateNew).Dispose());
        fs.File.WriteAllBytes("~/sessions/s1/b.pdf", "%PDF"u8.ToArray());
        // A file one level deeper leaves the listing below unchanged, so GetFiles on s1 returns
        // only its direct files.
        fs.File.WriteAllBytes("~/sessions/s1/deeper/c.txt", "c"u8.ToArray());

        Assert.True(folder.Exists);
        Assert.Equal(new[] { "a.txt", "b.pdf" }, folder.GetFiles().Select(f => f.Name).OrderBy(n => n));
        // Unlike the FileInfo names above, Directory.GetFiles returns resolved paths rather than
        // the "~" paths it was given.
        Assert.Equal(new[] { "site/sessions/s1/b.pdf" }, fs.Directory.GetFiles("~/sessions/s1", "*.pdf"));
        var info = fs.FileInfo.FromFileName("~/sessions/s1/a.txt");
        // The length 5 is the byte count of "first".
        Assert.Equal((true, 5L, ".txt"), (info.Exists, info.Length, info.Extension));
        using (var reader = new StreamReader(fs.File.OpenRead("~/sessions/s1/a.txt")))
            Assert.Equal("first", reader.ReadToEnd());

        fs.File.Delete("~/sessions/s1/a.txt");
        Assert.False(fs.File.Exists("~/sessions/s1/a.txt"));
        // Deleting a.txt leaves b.pdf in place, as seen through a separate blob client.
        Assert.True(new BlobServiceClient(_azurite.ConnectionString).GetBlobContainerClient("site").GetBlobClient("sessions/s1/b.pdf").Exists().Value);
    }
}
