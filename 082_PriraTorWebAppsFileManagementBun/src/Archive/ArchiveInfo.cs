/*
 * Holds a bundle's descriptive information (name, id, creation and write instants, creator,
 * version) as the "info.xml" entry of an archive. The constructor reads that entry once through
 * XmlBundleInfoReader into an XmlBundleInfo, and every property then reads and writes that single
 * in-memory object. Flush serializes it back into info.xml, creating the entry when the archive
 * has none yet.
 */
using System;
using PriraTor.Abstractions.Archive;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Logging;
using NodaTime;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive
{
    internal class ArchiveInfo : IBundleInfo
    {
        
        private readonly XmlBundleInfo _bundleInfoImplementation;
        private readonly IArchiveProxy _archive;
        private readonly XmlBundleInfoReader _reader;
        private readonly ILog _logger;

        public ArchiveInfo(IArchiveProxy archive, XmlBundleInfoReader reader, bool @readonly = false, ILog? logger = null)
        {
            _archive = archive;
            _reader = reader;
            _logger = logger ?? LogProvider.For<ArchiveInfo>();
            _bundleInfoImplementation = Initialize();
        }

        XmlBundleInfo Initialize()
        {
            var entry = _archive.GetEntry(InfoFile);
            // An archive without info.xml gets a fresh object with a new GUID string as Id; since
            // Id has no setter here, that value is what every later flush writes.
            if (entry is null) return new XmlBundleInfo {Id = Guid.NewGuid().ToString()};
            
            using (var stream = entry.Open())
                return (XmlBundleInfo) _reader.Read(stream);
        }

        public void Flush()
        {
            var filename = InfoFile;
            IArchiveEntryProxy entryProxy;
            if (_archive.GetEntry(filename) is null)
            {
                _logger.Debug("Information file does not exist. Creating {0}", filename);
                entryProxy = _archive.CreateEntry(filename);
            }
            else
            {
                _logger.Debug("Information file {0} already exists", filename);
                // The null-forgiving operator rests on the lookup just above having found the
                // entry.
                entryProxy = _archive.GetEntry(filename)!;
            }

            using var stream = entryProxy.Open();
            
            _reader.Write(_bundleInfoImplementation, stream);
        }
        private static string InfoFile => "info.xml";

        public string Name
        {
            get => _bundleInfoImplementation.Name;
            set => _bundleInfoImplementation.Name = value;
        }

        public Instant LastWrite
        {
            get => _bundleInfoImplementation.LastWrite;
            set => _bundleInfoImplementation.LastWrite = value;
        }

        public Instant Created
        {
            get => _bundleInfoImplementation.Created;
            set => _bundleInfoImplementation.Created = value;
        }

        public string Id => _bundleInfoImplementation.Id;

        public string CreatedBy
        {
            get => _bundleInfoImplementation.CreatedBy;
            set => _bundleInfoImplementation.CreatedBy = value;
        }

        public string CreatedByUser
        {
            get => _bundleInfoImplementation.CreatedByUser;
            set => _bundleInfoImplementation.CreatedByUser = value;
        }

        public string BundleVersion
        {
            get => _bundleInfoImplementation.BundleVersion;
            set => _bundleInfoImplementation.BundleVersion = value;
        }
    }
}
