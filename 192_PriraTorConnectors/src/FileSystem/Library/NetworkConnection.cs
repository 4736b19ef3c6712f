/*
 * Opens a connection to a network disk share for as long as the object lives. The constructor
 * connects, with an optional credential, and throws on failure. Dispose cancels the connection
 * once. Callers wrap file access in a using block so the share is released afterwards.
 */
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using PriraTor.Connectors.FileSystem.Library.Models;

namespace PriraTor.Connectors.FileSystem.Library;

/// <summary>
/// A connection to an SMB share made with the given credential (Windows networking,
/// WNetAddConnection2), cancelled when disposed.
/// </summary>
public sealed class NetworkConnection : IDisposable
{
    /// <summary>
    /// The remote name the connection was made to, kept so Dispose cancels that same connection.
    /// </summary>
    private readonly string _share;
    private bool _disposed;

    public NetworkConnection(string share, NetworkCredential? credential)
    {
        _share = share;

        var resource = new NetResource
        {
            Scope = ResourceScope.GlobalNetwork,
            ResourceType = ResourceType.Disk,
            DisplayType = 0x00000003, // share
            RemoteName = share
        };

        // With no credential, both user name and password go to the call as null. A domain is put
        // in front of the user, so domain "OFFICE" and user "scanner" give "OFFICE\scanner".
        var user_name = credential is null
            ? null
            : string.IsNullOrEmpty(credential.Domain) ? credential.UserName : $@"{credential.Domain}\{credential.UserName}";

        var result = WNetAddConnection2(resource, credential?.Password, user_name, 0);
        // Any non-zero return is a Win32 error code. Throwing here means no object exists to
        // dispose.
        if (result != 0)
        {
            throw new Win32Exception(result, $"Error connecting to share '{share}'");
        }
    }

    public void Dispose()
    {
        // The flag makes a second Dispose do nothing. Passing force as true cancels the connection
        // even while files on it are open.
        if (!_disposed)
        {
            _disposed = true;
            WNetCancelConnection2(_share, 0, true);
        }
    }

    /// <summary>
    /// Sequential layout with LPWStr strings matches the native resource record the call reads, so
    /// the fields must keep this order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private sealed class NetResource
    {
        public ResourceScope Scope;
        public ResourceType ResourceType;
        public int DisplayType;
        public int Usage;
        [MarshalAs(UnmanagedType.LPWStr)] public string? LocalName;
        [MarshalAs(UnmanagedType.LPWStr)] public string? RemoteName;
        [MarshalAs(UnmanagedType.LPWStr)] public string? Comment;
        [MarshalAs(UnmanagedType.LPWStr)] public string? Provider;
    }

    [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
    private static extern int WNetAddConnection2(NetResource net_resource, string? password, string? username, int flags);

    [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
    private static extern int WNetCancelConnection2(string name, int flags, bool force);
}
