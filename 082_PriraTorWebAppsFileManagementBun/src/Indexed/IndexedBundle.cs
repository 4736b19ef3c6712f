/*
 * Backs a bundle with one SQLite file: the constructor opens a single unpooled connection and
 * hands it to the attachment, artefact, metadata, info, subject and history stores. Import copies
 * another bundle into this one, giving each attachment a new id and rewriting metadata
 * attachmentId attributes to match. Dispose stamps the last-write time, flushes info and metadata,
 * and only then disposes the shared connection, so the stores must not be used afterward.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;
using PriraTor.WebApps.Metadata.Values;
using Microsoft.Data.Sqlite;
using NodaTime;

namespace PriraTor.WebApps.FileManagement.Bundle.Indexed
{
    public class IndexedBundle : IBundle, IDisposable
    {
        private readonly string _filename;
        private readonly SqliteConnection _connection;
        private readonly IndexedMetadataCollection _metadata;
        private readonly IArtefactCollection _artefacts;
        private readonly JsonMetadataItemReader _metadataItemReader = new JsonMetadataItemReader();

        public IndexedBundle(string filename)
        {
            _filename = filename;
            // Pooling is off, so disposing the connection releases the file instead of leaving it
            // held in a pool.
            _connection = new SqliteConnection($"Data Source={filename};Pooling=false;");
            var historyReader = new JsonHistoryEventReader(_metadataItemReader);
            Attachments = new IndexedAttachmentCollection(_connection);
            // A constructor cannot await, so the async factories are waited on synchronously.
            _artefacts = IndexedArtefactCollection.Factory(_connection).ConfigureAwait(false).GetAwaiter().GetResult(); ;
            _metadata = new IndexedMetadataCollection(_connection, _metadataItemReader);
            Info = new IndexedInfoCollection(_connection, _filename);
            // Attachments must already exist here, since the subject factory receives that
            // collection.
            Subject = IndexedSubject.Factory(_connection, Attachments).GetAwaiter().GetResult();
            History = new IndexedHistory(_connection, historyReader);
        }

        IAttachmentCollection IBundle.Attachments => Attachments;

        internal IndexedAttachmentCollection Attachments { get; }

        public IArtefactCollection Artefacts => _artefacts;

        public IMetadataCollection Metadata
        {
            get => _metadata;
            set => SetMetadata(value);
        }

        private void SetMetadata(IMetadataCollection value)
        {
            _metadata.Set(value);
        }

        IBundleInfo IBundle.Info => Info;

        internal IndexedInfoCollection Info { get; }

        public IHistory History { get;  }

        public ISubjectFile Subject { get;  }

        public Guid Id
        {
            // Info.Id must hold GUID text, or Guid.Parse throws.
            get => Guid.Parse(Info.Id);
            set => Info.Id = value.ToString();
        }

        public void Dispose()
        {
            // Setting LastWrite before Flush puts the closing time into the stored info.
            Info.LastWrite = SystemClock.Instance.GetCurrentInstant();
            Info.Flush();
            _metadata.Dispose();

            // The connection goes last because the stores above still use it while flushing.
            _connection.Dispose();
        }

        // The web app's bundle download (089) imports with no token to cancel on.
        public Task Import(IBundle file) => Import(file, CancellationToken.None);

        public async Task Import(IBundle file, CancellationToken ct)
        {
            Info.Id = file.Info?.Id;
            Info.Created = (file.Info?.Created).Value;
            Info.LastWrite = (file.Info?.LastWrite).Value;
            foreach (var @event in file.History)
            {
                History.Add(@event);
            }

            // Metadata is copied before the attachments so redirectAttachments can rewrite
            // attachment ids in the copied items.
            Metadata = file.Metadata;
            foreach (var attachment in file.Attachments)
            {
                // No id is passed, so each copied attachment gets a fresh GUID that differs from
                // the source's id.
                var att = Attachments.Create(attachment.Info.Name);

                using (var target = att.Open())
                using (var source = attachment.Open())
                {
                    await source.CopyToAsync(target);
                }

                // Cancellation is checked only after each copy finishes, because CopyToAsync gets
                // no token, so a copy that has started runs to completion.
                ct.ThrowIfCancellationRequested();

                // For example, source attachment A copied as new id B turns every attachmentId
                // attribute reading A into B.
                redirectAttachments(attachment.Info.Id, att.Info.Id);
            }

            foreach (var artefact in file.Artefacts)
            {
                var art = Artefacts.Create(artefact.Info);

                using (var target = art.Open())
                using (var source = artefact.Open())
                {
                    await source.CopyToAsync(target);
                }

                ct.ThrowIfCancellationRequested();
            }

            if (file.Subject.Exists)
            {
                // The subject is created under the source subject's name before its content is
                // copied into it.
                await Subject.Create(file.Subject.Name, false);

                ct.ThrowIfCancellationRequested();

                using var target = Subject.Open();
                using var source = file.Subject.Open();

                await source.CopyToAsync(target);
            }
        }

        /// <summary>
        /// Only SingleMetadataItem leaves are checked, and a matching attribute is replaced by
        /// removing it and adding a new one, not edited in place.
        /// </summary>
        private void redirectAttachments(string oldId, string newId)
        {
            foreach (var single in flattenMetadata(Metadata).OfType<SingleMetadataItem>())
            {
                var attrib = single.Attributes.FirstOrDefault(i => i.Key == "attachmentId");
                if (attrib is not null && attrib.Value == oldId)
                {
                    single.Attributes.Remove(attrib);
                    single.Attributes.Add(new MetaDataItemAttribute("attachmentId", newId));
                }
            }
        }

        /// <summary>
        /// Walks nested collection and object items depth-first and yields only the items that are
        /// neither; the containers themselves are never returned.
        /// </summary>
        private IEnumerable<IMetaDataItem> flattenMetadata(IEnumerable<IMetaDataItem> metadata)
        {
            foreach (var item in metadata)
            {
                switch (item)
                {
                    case CollectionMetadataItem collection:
                    {
                        foreach (var collectionItem in flattenMetadata(collection))
                        {
                            yield return collectionItem;
                        }
                        break;
                    }

                    case ObjectMetadataItem obj:
                    {
                        foreach (var objectItem in flattenMetadata(obj))
                        {
                            yield return objectItem;
                        }
                        break;
                    }

                    default:
                        yield return item;
                        break;
                }
            }
        }
    }
}
