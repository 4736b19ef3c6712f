// Written for the build: MoveWithLocking opens its files through FileInfo.Create with Windows file
// rights. That framework call (FileSystemAclExtensions) is supported on Windows only; declared in this
// namespace, this overload is the one MoveWithLocking binds to. On Windows it hands on to the framework
// call; elsewhere (the server here) the file is opened with the same mode, sharing, buffer and
// options, for reading and writing, with no security descriptor.
using System.Security.AccessControl;

namespace PriraTor.IO.Windows;

internal static class FileInfoLockingExtensions
{
    public static FileStream Create(this FileInfo file_info, FileMode mode, FileSystemRights rights, FileShare share, int buffer_size, FileOptions options, FileSecurity? file_security)
        => OperatingSystem.IsWindows()
            ? FileSystemAclExtensions.Create(file_info, mode, rights, share, buffer_size, options, file_security)
            : new FileStream(file_info.FullName, mode, FileAccess.ReadWrite, share, buffer_size, options);
}
