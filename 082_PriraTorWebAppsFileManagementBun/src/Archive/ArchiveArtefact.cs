/*
 * Wraps one archive entry as a readable artefact whose info is supplied by the caller. Open and
 * Delete pass straight to the entry, while OverwriteFrom always throws NotSupportedException.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using PriraTor.Abstractions.Archive;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive
{
    internal class ArchiveArtefact : IArtefact
    {
        #region Privates

        private readonly IArchiveEntryProxy _entry;

        #endregion

        #region Constructors

        public ArchiveArtefact(IArtefactInfo info, IArchiveEntryProxy entry)
        {
            // The entry is required, but info is stored as given and is not null-checked.
            _entry = entry ?? throw new ArgumentNullException(nameof(entry));
            Info = info;
        }

        #endregion

        #region Implementation of IArtefact

        public IArtefactInfo Info { get; }

        public Stream Open() => _entry.Open();

        public Task OverwriteFrom(Stream stream)
        {
            throw new NotSupportedException();
        }

        #endregion

        internal void Delete() => _entry.Delete();
    }
}
