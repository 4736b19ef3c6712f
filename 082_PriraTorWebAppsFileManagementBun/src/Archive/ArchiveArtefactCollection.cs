using System.Collections.Generic;
using System;
using System.Linq;
using PriraTor.Abstractions.Archive;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Bundle.Index;
using PriraTor.WebApps.FileManagement.Bundle.Archive.Index;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Serialization.Readers;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive {
    /// <summary>
    /// Zip archive aware artefact collection that can be used for both read and write operations.
    /// </summary>
    /// <remarks>
    /// Artefacts are stored in the <see cref="ArtefactRoot"/> directory. When a new collection 
    /// is opened, the artefact index is read, leaving all actual artefacts untouched until accessed
    /// by a call to <see cref="ArchiveArtefact.Open"/>.
    /// </remarks>
    public class ArchiveArtefactCollection : IArtefactCollection {
        private readonly IArchiveProxy _zip;
        private readonly ITypeReader<IArtefactIndex> _indexReader;
        private readonly ILog _logger;
        private const string ArtefactRoot = "artefacts/";
        private List<ArchiveArtefact> _cache = new List<ArchiveArtefact>();
        private readonly string _indexEntry = $"{ArtefactRoot}index.xml";

        public delegate ArchiveArtefactCollection Factory(IArchiveProxy zip);

        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        /// <param name="zip">The underlying archive</param>
        /// <param name="indexReader">Type reader that will be used to read the collection index</param>
        /// <param name="readonly">Flag whether to open the collection as read only. NOTE: not 
        /// implemented</param>
        /// <param name="logger"></param>
        public ArchiveArtefactCollection(IArchiveProxy zip, ITypeReader<IArtefactIndex> indexReader, bool @readonly, ILog logger = null) {
            _logger = logger ?? LogProvider.For<ArchiveArtefactCollection>();
            _zip = zip;
            _indexReader = indexReader;

            LoadArtefacts();
        }

        private void LoadArtefacts() {
            var indexEntry = _zip.GetEntry(_indexEntry);

            if (indexEntry == null) {
                _logger.Debug("Existing artefact index not found. Creating empty collection");
            } else {
                _logger.Debug("Existing artefact index found. Loading from {0}", indexEntry.FullName);
                ReadIndex(indexEntry);
            }
        }

        private void ReadIndex(IArchiveEntryProxy indexEntry) {
            if (indexEntry is null) throw new ArgumentNullException(nameof(indexEntry));

            using (var stream = indexEntry.Open()) {
                try {
                    // Each index record is paired with its entry; records with no matching entry
                    // get a new, empty entry added to the archive.
                    _cache = _indexReader.Read(stream).Select(i => CreateArtefact(i)).ToList();
                } catch (Exception ex) {
                    _logger.Error(ex, "Failed to read from existing index using Type Reader {0}", _indexReader.GetType().FullName);
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes only the index. Opening an existing entry may keep trailing bytes if the new
        /// index comes out shorter than the old one.
        /// </summary>
        public void Flush() {
            var indexEntry = _zip.GetEntry(_indexEntry) ?? _zip.CreateEntry(_indexEntry);

            using (var stream = indexEntry.Open())
            {
                var index = new ArtefactIndex(_cache.Select(artefact => artefact.Info));
                _indexReader.Write(index, stream);

            }
        }

        #region Implementation of IArtefactCollection

        public IReadOnlyCollection<IArtefact> Artefacts => _cache.AsReadOnly();

        public IArtefact Create(string filename) {
            return Create(new ArtefactInfo { Name = filename });
        }

        public IArtefact Create(IArtefactInfo info) {
            // The information is copied, so later changes to the caller's object do not reach the
            // cached artefact.
            var artefact = CreateArtefact(new ArtefactInfo(info), false);
            _cache.Add(artefact);
            return artefact;
        }

        private ArchiveArtefact CreateArtefact(IArtefactInfo info, bool overwrite = false) {
            IArchiveEntryProxy entry = null;
            // Entry path is the root plus the id, e.g. "artefacts/" + "42" gives "artefacts/42".
            string artefactPath = ArtefactRoot + info.Id;

            if (!overwrite)
                entry = _zip.GetEntry(artefactPath);

            entry = entry ?? _zip.CreateEntry(artefactPath);

            return new ArchiveArtefact(info, entry);
        }

        public bool Remove(IArtefact artefact) {
            if (!(artefact is ArchiveArtefact concrete))
                return false;

            // Only drops the artefact from the cache, so it leaves the index on the next flush,
            // but its zip entry stays in the archive.
            return Artefacts.Contains(artefact) && _cache.Remove(concrete);
        }

        public IArtefact this[string id] => Artefacts.FirstOrDefault(artefact => artefact.Info.Id == id);

        #endregion

        #region Implementation of IReadOnlyCollection<out IArtefact>

        public System.Collections.Generic.IEnumerator<IArtefact> GetEnumerator() => _cache.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public int Count => _cache.Count;

        #endregion
    }

    
}
