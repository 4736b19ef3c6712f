using System;
using System.IO;

namespace PriraTor.WebApps.Seedwork.API.TemporaryFiles
{
    /// <summary>
    /// A file in the temporary folder that request handlers fill and hand back.
    /// </summary>
    public interface ITemporaryFile
    {
        bool Exists { get; }

        Stream Open(FileMode mode = FileMode.OpenOrCreate);

        Stream OpenRead();

        Stream OpenWrite();

        void Delete();
    }

    public interface ITemporaryFileFactory
    {
        ITemporaryFile Create();
    }

    /// <summary>
    /// Makes temporary files under the system's temporary folder; a file is deleted when the
    /// last read stream opened on it is closed.
    /// </summary>
    public class TemporaryFileFactory : ITemporaryFileFactory
    {
        public ITemporaryFile Create()
        {
            return new TemporaryFile(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        }
    }

    public class TemporaryFile : ITemporaryFile
    {
        private readonly string _path;

        public TemporaryFile(string path)
        {
            _path = path;
        }

        public bool Exists => File.Exists(_path);

        public Stream Open(FileMode mode = FileMode.OpenOrCreate)
        {
            return new FileStream(_path, mode, FileAccess.ReadWrite);
        }

        public Stream OpenRead()
        {
            return new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete, 4096, FileOptions.DeleteOnClose);
        }

        public Stream OpenWrite()
        {
            return new FileStream(_path, FileMode.Create, FileAccess.Write);
        }

        public void Delete()
        {
            File.Delete(_path);
        }
    }
}
