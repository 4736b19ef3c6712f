// Written for the build: the metadata copy service that 089's FilesModule registers (one instance) as
// IMetadataService. 089's MetadataCopyListener hands it the items whose state changed (Add) and runs it when an
// item is indexed or reactivated (Execute(id)); 016's database page refreshes every item (RefreshAll). Running it
// copies each item's file metadata (its single values) into the read model's MetadataValues rows, which the
// reports filter on: an item's rows are replaced by its current values.
using System.Collections.Concurrent;
using Autofac;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.Metadata
{
    public class MetadataService : IMetadataService
    {
        private readonly ILifetimeScope _scope;
        private readonly ConcurrentDictionary<Guid, byte> _pending = new ConcurrentDictionary<Guid, byte>();

        public MetadataService(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public void Add(Guid Id, DomainEvent domainEvent) => _pending.TryAdd(Id, 0);

        public async Task Execute()
        {
            foreach (var id in _pending.Keys.ToList())
            {
                await Execute(id);
            }
        }

        public async Task Execute(Guid Id)
        {
            _pending.TryRemove(Id, out _);
            using var scope = _scope.BeginLifetimeScope();
            var context = scope.Resolve<IndexingReadContext>();
            await copy(context, scope.Resolve<IFileStorageRepository>(), Id);
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// Copies every item; without forceRefresh only the items that have no values yet.
        /// </summary>
        public async Task RefreshAll(bool forceRefresh = false)
        {
            using var scope = _scope.BeginLifetimeScope();
            var context = scope.Resolve<IndexingReadContext>();
            var files = scope.Resolve<IFileStorageRepository>();
            var ids = await context.Items
                .Where(i => forceRefresh || !context.MetadataValues.Any(m => m.ItemId == i.Id))
                .Select(i => i.Id)
                .ToListAsync();
            foreach (var id in ids)
            {
                await copy(context, files, id);
            }

            await context.SaveChangesAsync();
            _pending.Clear();
        }

        private static async Task copy(IndexingReadContext context, IFileStorageRepository files, Guid itemId)
        {
            var fileId = await context.Items.Where(i => i.Id == itemId).Select(i => (Guid?)i.File.Id).FirstOrDefaultAsync();
            if (fileId == null) return;

            var file = files.Get(fileId.Value);
            context.MetadataValues.RemoveRange(context.MetadataValues.Where(m => m.ItemId == itemId));
            if (file?.Metadata == null) return;

            foreach (var item in file.Metadata.OfType<SingleMetadataItem>())
            {
                context.MetadataValues.Add(new MetadataValueDto
                {
                    Id = Guid.NewGuid(),
                    ItemId = itemId,
                    FieldKey = item.Id,
                    FieldValue = item.Value
                });
            }
        }
    }
}
