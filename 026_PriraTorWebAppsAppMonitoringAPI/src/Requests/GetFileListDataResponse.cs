/*
 * Pairs a result stream with its file name; disposing the response also disposes that stream.
 */
using System;
using System.IO;

namespace PriraTor.WebApps.App.Monitoring.API.Requests;

public class GetFileListDataResponse(Stream fileStream, string fileName) : IDisposable
{
    public Stream FileStream { get; } = fileStream;
    public string FileName { get; } = fileName;

    public void Dispose()
    {
        // The null-conditional call lets a response with a null stream be disposed without
        // throwing.
        FileStream?.Dispose();
    }
}
