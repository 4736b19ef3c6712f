/*
 * Stores a bundle inside a zip archive opened over a caller's stream. ArchiveBundle creates one
 * IArchiveProxy and hands it to separate parts for attachments, artefacts, metadata, info and
 * history, each reading its own entries when built. Attachment data lives in entries named
 * "attachments/" plus the attachment id, listed in "attachments/index.xml", which
 * ArchiveAttachmentCollection loads into a list and rewrites on Flush. ArchiveBundle.Flush asks
 * every part to write into the archive; Dispose calls it, unless the bundle is read-only, before
 * disposing the archive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Abstractions.Archive;
using PriraTor.Abstractions.Archive.Impl.Zip;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Bundle.Index;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Serialization.Readers;
using PriraTor.WebApps.FileManagement.Bundle.Archive.Index;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive
{
    #region WebApps.Bundle

    /// <summary>
    /// Class <c>ArchiveAttachment</c> for PriraTor WebApps SDK. Handles the attachments found in an archive bundle
    /// </summary>
    internal class ArchiveAttachment : IAttachment
    {
        
        /// <summary>
        /// Entry holding this attachment's bytes; its name is AttachmentRoot followed by Info.Id.
        /// </summary>
        private readonly IArchiveEntryProxy _attachmentRoot; 
        /// <summary>
        /// Given info (from the index) supplies the id; otherwise a new AttachmentInfo is built
        /// from the optional id. The entry is looked up first and created only when absent, so an
        /// id "a1" always maps to the one entry "attachments/a1".
        /// </summary>
        internal ArchiveAttachment(IArchiveProxy attachmentRoot, IAttachmentInfo? info = default, Guid? id = default)
        {
            Info = info ?? new AttachmentInfo(id);
            var attachmentName = $"{ArchiveAttachmentCollection.AttachmentRoot}{Info.Id}";
            _attachmentRoot = attachmentRoot.GetEntry(attachmentName) ?? attachmentRoot.CreateEntry(attachmentName);
        }
        public IAttachmentInfo Info { get; private set; }

        public Stream Open()
        {
            return _attachmentRoot.Open();
        }

        /// <summary>
        /// Always throws NotSupportedException; contents are reached only through the entry stream
        /// from Open.
        /// </summary>
        public Task OverwriteFrom(Stream stream)
        {
            throw new NotSupportedException();
        }

        internal void Delete()
        {
            _attachmentRoot.Delete();
        }
    }

    /// <summary>
    /// Class <c>ArchiveAttachmentCollection</c> for PriraTor WebApps SDK. Handles adding attachments to an Archive bundle
    /// </summary>
    internal class ArchiveAttachmentCollection : IAttachmentCollection
    {
        /// <summary>
        /// In-memory list behind Count, enumeration and the index written by Flush; LoadAttachments
        /// assigns it during construction, hence the null! initializer.
        /// </summary>
        private List<ArchiveAttachment> _cache = null!;
        private readonly IArchiveProxy _zip;
        private readonly ITypeReader<IAttachmentIndex> _indexReader;
        private readonly bool _readonly;

        internal const string AttachmentRoot = "attachments/";
        private static readonly XmlAttachmentIndexReader XmlAttachmentIndexReader = new ();
        public ArchiveAttachmentCollection(IArchiveProxy zip, bool @readonly, ITypeReader<IAttachmentIndex>? indexReader = null)
        {
            _zip = zip;
            _indexReader = indexReader ?? XmlAttachmentIndexReader;
            _readonly = @readonly;
            LoadAttachments();
        }

        /// <summary>
        /// The index entry's presence chooses the path: absent gives an empty list, present builds
        /// the list from the index. SingleOrDefault throws if two entries carry that full name.
        /// </summary>
        private void LoadAttachments()
        {
            var indexFile =
                _zip.Entries.SingleOrDefault(e => e.FullName == $"{AttachmentRoot}index.xml");
            if (indexFile is null) CreateCache();
            else UpdateCache();
        }


        private void CreateCache()
        {
            this._cache = new ();
        }

        private IAttachmentIndex ReadIndex()
        {
            using var attachments = _zip.GetEntry($"{AttachmentRoot}index.xml")!.Open();
            return _indexReader.Read(attachments);
        }
        private void UpdateCache()
        {
            // Each index record becomes an ArchiveAttachment, whose constructor also creates its
            // data entry if the archive lacks it.
            this._cache = new (ReadIndex().Select(ProjectIndexToCacheItem));
        }

        private ArchiveAttachment ProjectIndexToCacheItem(IAttachmentInfo info)
        {
            return new ArchiveAttachment(_zip, info);
        }

        /// <summary>
        /// Rewrites the whole index each time, at the same path LoadAttachments reads.
        /// </summary>
        private void FlushIndex()
        {
            var index =
                _zip.GetEntry("attachments/index.xml") ??
                _zip.CreateEntry("attachments/index.xml");
            using var localStream = index.Open();
            _indexReader.Write(GenerateIndex(), localStream);
        }

        /// <summary>
        /// Each item's Path is AttachmentRoot plus the id, the same name ArchiveAttachment uses for
        /// the data entry.
        /// </summary>
        private AttachmentIndex GenerateIndex()
        {
            return new AttachmentIndex(_cache
                .Select(attachment => attachment.Info)
                .Select(info => new XmlAttachmentIndexItem(info) {Path = AttachmentRoot + info.Id}));
        }

        public void Flush()
        {
            FlushIndex();
        }

        /// <summary>
        /// The read-only check comes before any entry is created; the data entry exists as soon as
        /// the attachment is built, while the index lists it only after the next Flush.
        /// </summary>
        public IAttachment Create(string filename, Guid? id = default)
        {
            if (_readonly)
                throw new InvalidOperationException("collection is readonly");
            var attachment = CreateAttachment(filename, id);
            this._cache.Add(attachment);
            return attachment;
        }

        private ArchiveAttachment CreateAttachment(string filename, Guid? id)
        {
            // Name is set by the object initializer after the constructor runs, so the entry name
            // depends on the id alone.
            var attachment = new ArchiveAttachment(this._zip, default, id)
            {
                Info =
                {
                    Name = filename
                }
            };
            return attachment;
        }

        /// <summary>
        /// An attachment not in the list throws InvalidOperationException. Only the in-memory list
        /// changes, so the removal reaches the index on the next Flush.
        /// </summary>
        public bool Remove(IAttachment attachment)
        {
            if (!_cache.Contains(attachment))
                throw new InvalidOperationException("Attachment not found in collection");
            return _cache.Remove((attachment as ArchiveAttachment) ?? throw new ArgumentException());
        }

        /// <summary>
        /// Compares each Info.Id's string form with the argument; null when nothing matches,
        /// InvalidOperationException when two do.
        /// </summary>
        public IAttachment? this[string id] => this.SingleOrDefault(i => i.Info.Id.ToString() == id);
        public IEnumerator<IAttachment> GetEnumerator() => _cache.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _cache.GetEnumerator();

        public int Count => _cache.Count;
    }

    /// <summary>
    /// Class <c>ArchiveBundle</c> for PriraTor WebApps SDK. Handles an archive bundle.
    /// </summary>
    [Obsolete("Archive bundle deprecated in favor of seperate files, and export strategies")]
    public sealed class ArchiveBundle : IBundle, IDisposable
    {
        /// <summary>
        /// All parts are assigned in Initialize, which both factory methods call before returning
        /// the bundle, hence the null! initializers.
        /// </summary>
        private IArchiveProxy _archive = null!;
        private ArchiveArtefactMetadataCollectionProxy _metadata = null!;
        private ArchiveAttachmentCollection _attachments = null!;
        private ArchiveArtefactCollection _artefacts = null!;
        private ArchiveInfo _info = null!;
        private ArchiveHistory _history = null!;
        private bool _readonly = false;
        private readonly ILog _logger = LogProvider.For<ArchiveBundle>();

        ArchiveBundle(ILog? logger = default)
        {
            _logger = logger ?? _logger;
        }

        private static readonly XmlArtefactIndexReader
            XmlArtefactIndexReader = new (null);
        private static readonly ITypeReader<Metadata.IMetadataCollection>
            XmlMetadataReader = new Metadata.Serialization.Xml.XmlMetadataReader();

        private static readonly XmlBundleInfoReader
            XmlBundleInfoReader = new();
        
        private static readonly XmlHistoryReader
            XmlHistoryReader = new ();

        /// <summary>
        /// Read-only maps to ZipArchiveMode.Read, otherwise Update; all parts are loaded before the
        /// bundle is returned.
        /// </summary>
        public static ArchiveBundle Open(Stream stream, bool @readonly = false)
        {
            LogProvider.For<ArchiveBundle>().Debug("Opening existing instance of an archive bundle from stream");
            if (stream is null) throw new ArgumentNullException(nameof(stream));
            var bundle = new ArchiveBundle();
            bundle.Load(stream, @readonly);
            return bundle;
        }
        /// <summary>
        /// Always writable; it runs the same Initialize as Open, so entries already in the stream
        /// are loaded, not cleared.
        /// </summary>
        public static ArchiveBundle Create(Stream stream)
        {
            LogProvider.For<ArchiveBundle>().Debug("Creating new instance of an archive bundle from stream");
            if (stream is null) throw new ArgumentNullException(nameof(stream));
            var bundle = new ArchiveBundle();
            bundle.Initialize(stream, false);
            return bundle;
        }


        void Initialize(Stream stream, bool @readonly)
        {
            // The archive comes first because every part receives it and reads its own entries in
            // its constructor.
            _archive = new ArchiveProxy(stream, @readonly ? ZipArchiveMode.Read : ZipArchiveMode.Update);
            _attachments = new ArchiveAttachmentCollection(_archive, @readonly);
            _artefacts = new ArchiveArtefactCollection(_archive, XmlArtefactIndexReader, @readonly);
            _metadata = new ArchiveArtefactMetadataCollectionProxy(_archive, XmlMetadataReader, @readonly);
            _info = new ArchiveInfo(_archive, XmlBundleInfoReader, @readonly);
            _history = new ArchiveHistory(_archive, XmlHistoryReader, @readonly);
            _readonly = @readonly;
            IsOpen = true;
        }

        void Load(Stream stream, bool @readonly)
        {
            this.Initialize(stream, @readonly);
        }

        /// <summary>
        /// Flushing must precede disposing the archive, since the parts write into it; read-only
        /// bundles skip the flush.
        /// </summary>
        public void Dispose()
        {
            if (!_readonly) this.Flush();

            _archive?.Dispose();
            IsOpen = false;
        }

        public IAttachmentCollection Attachments => _attachments;
        public IArtefactCollection Artefacts => _artefacts;
        public Metadata.IMetadataCollection Metadata
        {
            get => _metadata;
            // Assignment keeps the proxy and calls Set on it, so Metadata keeps returning the same
            // object.
            set => ReplaceMetadata(value);
        }

        void ReplaceMetadata(Metadata.IMetadataCollection value)
        {
            _metadata.Set(value);
        }


        public IBundleInfo Info => _info;

        public Metadata.IHistory History => _history;

        public ISubjectFile Subject => GetCurrentSubject();

        /// <summary>
        /// Resolved once and cached. Open returns null when the info has no name or the "subject"
        /// entry is absent; Create then adds the entry and throws if it already exists, as when the
        /// entry exists but the name is null.
        /// </summary>
        private ArchiveSubjectFile GetCurrentSubject()
        {
            return _lazySubject ??= ArchiveSubjectFile.Open(this) ?? CreateSubjectFile(this._info.Name);
        }

        private ArchiveSubjectFile CreateSubjectFile(string name)
        {
            return _lazySubject = ArchiveSubjectFile.Create(this, name);
        }

        private ArchiveSubjectFile? _lazySubject = null;

        /// <summary>
        /// Holds only the bundle and looks the entry up again on each call, so Exists, Length and
        /// Modified follow the archive's current state.
        /// </summary>
        private class ArchiveSubjectFile : ISubjectFile
        {
            private readonly ArchiveBundle _archive;
            
            private ArchiveSubjectFile(ArchiveBundle archive)
            {
                _archive = archive;
            }
            public static ArchiveSubjectFile? Open(ArchiveBundle archive)
            {
                var name = archive._info.Name;
                if(name is null)
                    return null;

                return archive._archive.GetEntry(_subjectName) is null ? null : new ArchiveSubjectFile(archive);
            }

            // hard coded for now
            private static string _subjectName = "subject";

            /// <summary>
            /// The target-typed throw creates a plain Exception when the entry already exists;
            /// otherwise an empty entry is created and the name stored in the bundle info.
            /// </summary>
            public static ArchiveSubjectFile Create(ArchiveBundle archive, string name)
            {
                if (archive._archive.GetEntry(_subjectName) is not null)
                    throw new();

                archive._archive.CreateEntry(_subjectName);

                archive._info.Name = name;

                return new ArchiveSubjectFile(archive);
            }

            public string Name
            {
                get => _archive._info.Name;
                set => _archive._info.Name = value;
            }
            
            public long Length => GetEntry()?.Length ?? throw new NotSupportedException("Cannot get length on non-existant file");

            IArchiveEntryProxy? GetEntry() => _archive._archive.GetEntry(_subjectName);

            public NodaTime.Instant Created => this._archive._info.Created;
            /// <summary>
            /// Without an entry this reports DateTimeOffset.MinValue as an instant.
            /// </summary>
            public NodaTime.Instant Modified => NodaTime.Instant.FromDateTimeOffset(GetEntry()?.LastWriteTime ?? DateTimeOffset.MinValue);
            public IAttachment File
            {
                get => throw new InvalidOperationException();
                set => throw new InvalidOperationException();
            }

            public bool Exists => GetEntry() is not null;
            /// <summary>
            /// Requires the entry to exist; otherwise the null-forgiving access throws
            /// NullReferenceException.
            /// </summary>
            public Stream Open() => GetEntry()!.Open(); 

            public Task Create(string name, bool overwrite = false) => throw new InvalidOperationException();

            public Guid? AttachmentId { get; } = Guid.Empty;
        }

        public bool IsOpen { get; private set; }

        /// <summary>
        /// Parts flush in the order metadata, attachments, artefacts, info, history; unlike
        /// Dispose, this method does not check the read-only flag.
        /// </summary>
        public void Flush()
        {
            _logger.Debug("Flushing archive bundle to underlying stream");
            _metadata.Flush();
            _attachments.Flush();
            _artefacts.Flush();
            _info.Flush();
            _history.Flush();
            
            _logger.Debug("Successfully flushed archive bundle to the underlying stream");
        }
    }
    #endregion

    
}
