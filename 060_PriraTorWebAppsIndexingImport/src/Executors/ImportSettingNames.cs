using AzureMode = PriraTor.WebApps.Administration.Pages.Indexing.Imports.AzureDepthMode;
using FileSystemMode = PriraTor.WebApps.Administration.Pages.Indexing.Imports.FileSystemDepthMode;
using Queue = PriraTor.WebApps.Indexing.ReadModel.Enums.QueueStatus;

namespace PriraTor.WebApps.Indexing.Import.Executors;

// The import settings' depth modes and the read model's queue states under the names the import
// executors give them. (Kept here rather than as enum members, which would change the names the
// settings are saved under.)

/// <summary>A shallow import reads the import folder's own files (Root), a deep one every folder below it (All).</summary>
internal static class FileSystemDepthMode
{
    public const FileSystemMode Shallow = FileSystemMode.Root;
    public const FileSystemMode Deep = FileSystemMode.All;
}

/// <summary>A directory import lists only the blobs directly under the prefix (Root); a top-level one every blob below it (All).</summary>
internal static class AzureDepthMode
{
    public const AzureMode Directory = AzureMode.Root;
    public const AzureMode TopLevel = AzureMode.All;
}

/// <summary>A deleted queue is a closed one; a suspended queue keeps its name.</summary>
internal static class QueueStatus
{
    public const Queue Deleted = Queue.Closed;
    public const Queue Suspended = Queue.Suspended;
    public const Queue Open = Queue.Open;
}
