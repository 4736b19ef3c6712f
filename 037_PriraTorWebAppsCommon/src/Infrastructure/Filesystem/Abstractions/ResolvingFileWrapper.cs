/*
 * Provides the System.IO.Abstractions file API over the real file system. Each path argument is
 * first passed through the resolver's Resolve and then handed to the stock FileWrapper. Contents,
 * encodings, buffer sizes, options, attributes, times and security objects pass through unchanged.
 * Two-path operations map each path on its own. Streams, readers and writers come straight from
 * the base class, so the caller owns them and must dispose of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Security.AccessControl;
using System.Text;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.Abstractions;

public class ResolvingFileWrapper : FileWrapper
{
    /// <summary>
    /// Mapper applied to every path argument before it reaches the base class.
    /// </summary>
    private readonly IPathResolverHelper _resolver;

    /// <summary>
    /// The base class performs the real file operations against the given FileSystem.
    /// </summary>
    public ResolvingFileWrapper(FileSystem filesystem, IPathResolverHelper resolver) : base(filesystem)
    {
        _resolver = resolver;
    }

    /// <summary>
    /// Lines are appended to the mapped file, and the file is created if it does not exist.
    /// </summary>
    public override void AppendAllLines(string path, IEnumerable<string> contents)
    {
        base.AppendAllLines(_resolver.Resolve(path), contents);
    }

    public override void AppendAllLines(string path, IEnumerable<string> contents, Encoding encoding)
    {
        base.AppendAllLines(_resolver.Resolve(path), contents, encoding);
    }

    public override void AppendAllText(string path, string contents)
    {
        base.AppendAllText(_resolver.Resolve(path), contents);
    }

    /// <summary>
    /// The encoding is used only for the appended text; only the path is mapped.
    /// </summary>
    public override void AppendAllText(string path, string contents, Encoding encoding)
    {
        base.AppendAllText(_resolver.Resolve(path), contents, encoding);
    }

    /// <summary>
    /// The writer is opened on the mapped file in append mode and belongs to the caller.
    /// </summary>
    public override StreamWriter AppendText(string path)
    {
        return base.AppendText(_resolver.Resolve(path));
    }

    /// <summary>
    /// Both names are mapped independently. Without the overwrite flag, an existing destination
    /// makes the copy fail.
    /// </summary>
    public override void Copy(string sourceFileName, string destFileName)
    {
        base.Copy(_resolver.Resolve(sourceFileName), _resolver.Resolve(destFileName));
    }

    /// <summary>
    /// With overwrite set to true, an existing file at the mapped destination is replaced.
    /// </summary>
    public override void Copy(string sourceFileName, string destFileName, bool overwrite)
    {
        base.Copy(_resolver.Resolve(sourceFileName), _resolver.Resolve(destFileName), overwrite);
    }

    /// <summary>
    /// The mapped file is created, or truncated if it already exists, and the open stream is
    /// returned to the caller.
    /// </summary>
    public override Stream Create(string path)
    {
        return base.Create(_resolver.Resolve(path));
    }

    public override Stream Create(string path, int bufferSize)
    {
        return base.Create(_resolver.Resolve(path), bufferSize);
    }

    /// <summary>
    /// The buffer size and file options reach the base class unchanged.
    /// </summary>
    public override Stream Create(string path, int bufferSize, FileOptions options)
    {
        return base.Create(_resolver.Resolve(path), bufferSize, options);
    }

    public override StreamWriter CreateText(string path)
    {
        return base.CreateText(_resolver.Resolve(path));
    }

    /// <summary>
    /// The file deleted is the one at the mapped path.
    /// </summary>
    public override void Delete(string path)
    {
        base.Delete(_resolver.Resolve(path));
    }

    /// <summary>
    /// File.Exists reports false rather than throwing for an unusable path, so a mapped path that
    /// cannot be used also yields false.
    /// </summary>
    public override bool Exists(string path)
    {
        return base.Exists(_resolver.Resolve(path));
    }

    public override FileSecurity GetAccessControl(string path)
    {
        return base.GetAccessControl(_resolver.Resolve(path));
    }

    public override FileSecurity GetAccessControl(string path, AccessControlSections includeSections)
    {
        return base.GetAccessControl(_resolver.Resolve(path), includeSections);
    }

    /// <summary>
    /// Attributes are read from the mapped file.
    /// </summary>
    public override FileAttributes GetAttributes(string path)
    {
        return base.GetAttributes(_resolver.Resolve(path));
    }

    public override DateTime GetCreationTime(string path)
    {
        return base.GetCreationTime(_resolver.Resolve(path));
    }

    /// <summary>
    /// Local and UTC variants map the path in the same way and differ only in how the returned time
    /// is expressed.
    /// </summary>
    public override DateTime GetCreationTimeUtc(string path)
    {
        return base.GetCreationTimeUtc(_resolver.Resolve(path));
    }

    public override DateTime GetLastAccessTime(string path)
    {
        return base.GetLastAccessTime(_resolver.Resolve(path));
    }

    public override DateTime GetLastAccessTimeUtc(string path)
    {
        return base.GetLastAccessTimeUtc(_resolver.Resolve(path));
    }

    public override DateTime GetLastWriteTime(string path)
    {
        return base.GetLastWriteTime(_resolver.Resolve(path));
    }

    public override DateTime GetLastWriteTimeUtc(string path)
    {
        return base.GetLastWriteTimeUtc(_resolver.Resolve(path));
    }

    /// <summary>
    /// Source and destination are mapped separately before the move, so each argument is resolved
    /// exactly once.
    /// </summary>
    public override void Move(string sourceFileName, string destFileName)
    {
        base.Move(_resolver.Resolve(sourceFileName), _resolver.Resolve(destFileName));
    }

    /// <summary>
    /// The mode decides whether the mapped file must already exist, is created or is truncated; the
    /// caller disposes of the returned stream.
    /// </summary>
    public override Stream Open(string path, FileMode mode)
    {
        return base.Open(_resolver.Resolve(path), mode);
    }

    public override Stream Open(string path, FileMode mode, FileAccess access)
    {
        return base.Open(_resolver.Resolve(path), mode, access);
    }

    /// <summary>
    /// The share flags control what other handles may do with the mapped file while this stream
    /// stays open.
    /// </summary>
    public override Stream Open(string path, FileMode mode, FileAccess access, FileShare share)
    {
        return base.Open(_resolver.Resolve(path), mode, access, share);
    }

    /// <summary>
    /// The stream is read-only and opened on the mapped file.
    /// </summary>
    public override Stream OpenRead(string path)
    {
        return base.OpenRead(_resolver.Resolve(path));
    }

    public override StreamReader OpenText(string path)
    {
        return base.OpenText(_resolver.Resolve(path));
    }

    /// <summary>
    /// The stream opens the mapped file for writing and creates the file if it is missing.
    /// </summary>
    public override Stream OpenWrite(string path)
    {
        return base.OpenWrite(_resolver.Resolve(path));
    }

    /// <summary>
    /// The whole mapped file is read into memory in one call.
    /// </summary>
    public override byte[] ReadAllBytes(string path)
    {
        return base.ReadAllBytes(_resolver.Resolve(path));
    }

    public override string[] ReadAllLines(string path)
    {
        return base.ReadAllLines(_resolver.Resolve(path));
    }

    /// <summary>
    /// The encoding only affects decoding; it does not change which file is read.
    /// </summary>
    public override string[] ReadAllLines(string path, Encoding encoding)
    {
        return base.ReadAllLines(_resolver.Resolve(path), encoding);
    }

    public override string ReadAllText(string path)
    {
        return base.ReadAllText(_resolver.Resolve(path));
    }

    public override string ReadAllText(string path, Encoding encoding)
    {
        return base.ReadAllText(_resolver.Resolve(path), encoding);
    }

    /// <summary>
    /// Resolve runs when this method is called, but lines are read from the mapped file only as the
    /// sequence is enumerated.
    /// </summary>
    public override IEnumerable<string> ReadLines(string path)
    {
        return base.ReadLines(_resolver.Resolve(path));
    }

    public override IEnumerable<string> ReadLines(string path, Encoding encoding)
    {
        return base.ReadLines(_resolver.Resolve(path), encoding);
    }

    /// <summary>
    /// The security object is applied unchanged; only the file path is mapped.
    /// </summary>
    public override void SetAccessControl(string path, FileSecurity fileSecurity)
    {
        base.SetAccessControl(_resolver.Resolve(path), fileSecurity);
    }

    /// <summary>
    /// Attributes are written to the mapped file unchanged.
    /// </summary>
    public override void SetAttributes(string path, FileAttributes fileAttributes)
    {
        base.SetAttributes(_resolver.Resolve(path), fileAttributes);
    }

    public override void SetCreationTime(string path, DateTime creationTime)
    {
        base.SetCreationTime(_resolver.Resolve(path), creationTime);
    }

    public override void SetCreationTimeUtc(string path, DateTime creationTimeUtc)
    {
        base.SetCreationTimeUtc(_resolver.Resolve(path), creationTimeUtc);
    }

    /// <summary>
    /// Each setter maps the path and passes the time through unchanged; the base class decides how
    /// it is interpreted.
    /// </summary>
    public override void SetLastAccessTime(string path, DateTime lastAccessTime)
    {
        base.SetLastAccessTime(_resolver.Resolve(path), lastAccessTime);
    }

    public override void SetLastAccessTimeUtc(string path, DateTime lastAccessTimeUtc)
    {
        base.SetLastAccessTimeUtc(_resolver.Resolve(path), lastAccessTimeUtc);
    }

    public override void SetLastWriteTime(string path, DateTime lastWriteTime)
    {
        base.SetLastWriteTime(_resolver.Resolve(path), lastWriteTime);
    }

    public override void SetLastWriteTimeUtc(string path, DateTime lastWriteTimeUtc)
    {
        base.SetLastWriteTimeUtc(_resolver.Resolve(path), lastWriteTimeUtc);
    }

    /// <summary>
    /// The mapped file is created or overwritten with exactly these bytes.
    /// </summary>
    public override void WriteAllBytes(string path, byte[] bytes)
    {
        base.WriteAllBytes(_resolver.Resolve(path), bytes);
    }

    /// <summary>
    /// The IEnumerable and array overloads map the path in the same way and differ only in how the
    /// lines are supplied.
    /// </summary>
    public override void WriteAllLines(string path, IEnumerable<string> contents)
    {
        base.WriteAllLines(_resolver.Resolve(path), contents);
    }

    public override void WriteAllLines(string path, IEnumerable<string> contents, Encoding encoding)
    {
        base.WriteAllLines(_resolver.Resolve(path), contents, encoding);
    }

    public override void WriteAllLines(string path, string[] contents)
    {
        base.WriteAllLines(_resolver.Resolve(path), contents);
    }

    public override void WriteAllLines(string path, string[] contents, Encoding encoding)
    {
        base.WriteAllLines(_resolver.Resolve(path), contents, encoding);
    }

    /// <summary>
    /// Without an explicit encoding the base class's default is used; the mapped file is replaced.
    /// </summary>
    public override void WriteAllText(string path, string contents)
    {
        base.WriteAllText(_resolver.Resolve(path), contents);
    }

    /// <summary>
    /// The given encoding is used for the written text; only the destination path is mapped.
    /// </summary>
    public override void WriteAllText(string path, string contents, Encoding encoding)
    {
        base.WriteAllText(_resolver.Resolve(path), contents, encoding);
    }
}
