/*
 * Contract for a file entity: identity, name, creation time, extension, size and a thumbnail
 * image.
 */
using System;
using System.Drawing;

namespace PriraTor.WebApps.FileSource
{
    public interface IFile : IFileSourceEntity
    {
        string Name { get; }
        DateTime Created { get; }
        string Extension { get; }
        long Size { get; }
        Image GetThumbnail();
        string Id { get; }
    }
}
