/*
 * Wraps one archive entry for writing: the first GetWritableStream call opens the entry and later
 * calls return that same stream. Dispose closes it, if opened, and then runs the optional
 * callback.
 */
using System;
using System.IO;
using System.IO.Compression;
using PriraTor.Abstractions.Archive;
using PriraTor.WebApps.Bundle.IO;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive; 

internal class ZipFileHandle : IBundleFileCreationHandle
{
    public ZipFileHandle(IArchiveEntryProxy entry, Action? onDisposed = default)
    {
        _entry = entry;
        _onDisposed = onDisposed;
    }
        
        
    public Stream GetWritableStream() => this._stream ??= _entry.Open();

    private readonly IArchiveEntryProxy _entry;
    private readonly Action? _onDisposed;
    Stream? _stream;
    public void Dispose()
    {
        _stream?.Dispose();
        _onDisposed?.Invoke();
    }
}
