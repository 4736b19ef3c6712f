/*
 * Opens a bundle stored as a single SQLite file and exposes its attachments, artefacts, metadata,
 * info, subject and history as objects that all share one connection. The constructor builds each
 * part in turn. Dispose stamps and flushes the info row, then releases the metadata and finally
 * the connection. Import copies another bundle into this one part by part. Attachments get fresh
 * ids, so metadata attributes that pointed at the old ids are rewritten to the new ones.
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

namespace PriraTor.WebApps.FileManagement.Bundle.Forms
{
    /// <summary>
    /// The form bundle.
    /// </summary>
    public class FormBundle : IBundle, IDisposable
    {
        private readonly JsonMetadataItemReader _metadataItemReader = new JsonMetadataItemReader();
        private readonly string _filename;
        private readonly SqliteConnection _connection;
        private readonly FormMetadataCollection _metadata;
        private readonly IArtefactCollection _artefacts;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormBundle"/> class.
        /// </summary>
        /// <param name="filename">
        /// The filename.
        /// </param>
        public FormBundle(string filename)
        {
            _filename = filename;
            // With pooling turned off, disposing the connection releases the file instead of
            // keeping it open in a pool.
            _connection = new SqliteConnection("Data Source=" + filename + ";Pooling=false;");
            var historyEventReader = new JsonHistoryEventReader(_metadataItemReader);
            // Attachments are built before the subject because the subject factory receives this
            // collection.
            Attachments = new FormAttachmentCollection(_connection);
            // A constructor cannot await, so the asynchronous factory is waited on synchronously
            // and blocks the calling thread until it finishes.
            _artefacts = FormArtefactCollection.Factory(_connection)
                .ConfigureAwait(false)
                .GetAwaiter()
                .GetResult();
            _metadata = new FormMetadataCollection(_connection, _metadataItemReader);
            // Creates the info table and its first row when they are missing, so a new file gets
            // an id and a created time here.
            Info = new FormInfoCollection(_connection, _filename);
            Subject = FormSubject.Factory(_connection, Attachments).GetAwaiter().GetResult();
            History = new FormHistory(_connection, historyEventReader);
        }

        /// <summary>
        /// Gets the attachments.
        /// </summary>
        IAttachmentCollection IBundle.Attachments => Attachments;

        /// <summary>
        /// Gets the attachments.
        /// </summary>
        public FormAttachmentCollection Attachments { get; }

        /// <summary>
        /// Gets the artefacts.
        /// </summary>
        public IArtefactCollection Artefacts => _artefacts;

        /// <summary>
        /// Gets the metadata.
        /// </summary>
        public IMetadataCollection Metadata
        {
            get => _metadata;
            set => SetMetadata(value);
        }

        private void SetMetadata(IMetadataCollection value)
        {
            // The incoming collection is handed to the existing metadata object rather than
            // replacing the field.
            _metadata.Set(value);
        }

        /// <summary>
        /// Gets the info.
        /// </summary>
        IBundleInfo IBundle.Info => Info;

        /// <summary>
        /// Gets the info.
        /// </summary>
        public FormInfoCollection Info { get; }

        /// <summary>
        /// Gets the history.
        /// </summary>
        public IHistory History { get; }

        /// <summary>
        /// Gets the subject.
        /// </summary>
        public ISubjectFile Subject { get; }

        /// <summary>
        /// The id.
        /// </summary>
        public Guid Id
        {
            // Info.Id must hold GUID text; otherwise Guid.Parse throws FormatException.
            get => Guid.Parse(Info.Id);
            set => Info.Id = value.ToString();
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // Info is flushed before the metadata and the connection are disposed, because Flush
            // still writes through that connection.
            Info.LastWrite = SystemClock.Instance.GetCurrentInstant();
            Info.Flush();
            _metadata.Dispose();
            // The connection is disposed last because every part built in the constructor uses it.
            _connection.Dispose();
        }

        public async Task Import(IBundle file, CancellationToken ct)
        {
            // Created and LastWrite throw when the source has no Info; the token and creator
            // fields are copied only when the source info is a FormInfoCollection.
            Info.Id = file.Info?.Id;
            Info.Created = (file.Info?.Created).Value;
            Info.LastWrite = (file.Info?.LastWrite).Value;
            if (file.Info is FormInfoCollection formInfo)
            {
                Info.Token = formInfo.Token;
                Info.CreatedBy = formInfo.CreatedBy;
                Info.CreatedByUser = formInfo.CreatedByUser;
            }

            foreach (var @event in file.History)
            {
                History.Add(@event);
            }

            // Metadata is copied before the attachment loop because redirectAttachments searches
            // it for the old attachment ids.
            Metadata = file.Metadata;

            foreach (var attachment in file.Attachments)
            {
                // The subject's own attachment is skipped here; the subject is copied separately
                // at the end.
                if (file.Subject.Exists && attachment.Info.Id == file.Subject.AttachmentId?.ToString())
                {
                    continue;
                }
                // Create gets no id, so the copy receives a new GUID that differs from the source
                // id.
                var att = Attachments.Create(attachment.Info.Name);
                // Disposing target closes the attachment stream, which writes the copied bytes to
                // the database.
                using (var target = att.Open())
                {
                    using (var source = attachment.Open())
                    {
                        await source.CopyToAsync(target);
                    }
                }
                // Cancellation is checked only between items, so a cancelled import keeps the
                // parts already copied into this bundle.
                ct.ThrowIfCancellationRequested();
                redirectAttachments(attachment.Info.Id, att.Info.Id);
            }

            foreach (var artefact in file.Artefacts)
            {
                // Artefacts are created from the source info, and their ids are not redirected in
                // the metadata.
                var art = Artefacts.Create(artefact.Info);
                using (var target = art.Open())
                {
                    using (var source = artefact.Open())
                    {
                        await source.CopyToAsync(target);
                    }
                }
                ct.ThrowIfCancellationRequested();
            }

            // Subject content is copied last, after all attachments and artefacts.
            if (file.Subject.Exists)
            {
                await Subject.Create(file.Subject.Name);
                ct.ThrowIfCancellationRequested();
                using (var target = Subject.Open())
                {
                    using (var source = file.Subject.Open())
                    {
                        await source.CopyToAsync(target);
                    }
                }
            }
        }

        /// <summary>
        /// Example: with oldId "a" and newId "b", a single item whose attachmentId attribute is "a"
        /// loses that attribute and gains a new attachmentId attribute with the value "b". Items
        /// without a matching attribute are left unchanged.
        /// </summary>
        private void redirectAttachments(string oldId, string newId)
        {
            // Only single items are checked for the attribute; collection and object items are
            // searched through their flattened children.
            foreach (var metaDataItem in flattenMetadata(Metadata).OfType<SingleMetadataItem>())
            {
                var attachmentIdKey = metaDataItem.Attributes.FirstOrDefault(i => i.Key == "attachmentId");
                if (attachmentIdKey != null && attachmentIdKey.Value == oldId)
                {
                    metaDataItem.Attributes.Remove(attachmentIdKey);
                    metaDataItem.Attributes.Add(new MetaDataItemAttribute("attachmentId", newId));
                }
            }
        }

        /// <summary>
        /// Flattens nested collection and object metadata items into a single sequence.
        /// </summary>
        /// <param name="metadata"></param>
        private IEnumerable<IMetaDataItem> flattenMetadata(IEnumerable<IMetaDataItem> metadata)
        {
            // Collection and object items are walked recursively and are not yielded themselves.
            // For an object holding a collection of A and B, plus an item C, the output is A, B,
            // C.
            foreach (var item in metadata)
            {
                switch (item)
                {
                    case CollectionMetadataItem collectionMetadataItem:
                        foreach (var collectionItem in flattenMetadata(collectionMetadataItem))
                        {
                            yield return collectionItem;
                        }

                        break;
                    case ObjectMetadataItem objectMetadataItem:
                        foreach (var objectItem in flattenMetadata(objectMetadataItem))
                        {
                            yield return objectItem;
                        }

                        break;
                    default:
                        yield return item;
                        break;
                }
            }
        }
    }
}
