/*
 * Saves the metadata entered for an indexing item and then frees the item. Handle loads the item
 * with its file and queue. It rebuilds a metadata collection from the posted form, using the
 * indexing page that serves the item's queue type, merges that into the file's existing metadata
 * and commits. Only after the commit is the item's claim released, and the item's queue id is
 * returned.
 */
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System.Security.Claims;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using PriraTor.WebApps.Web.Models.Shared.Fields.Translators;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers
{
    internal class SaveItemRequestHandler : IRequestHandler<SaveItemRequest, Guid>
    {
        private readonly IndexingReadContext _readModel;
        private readonly IPageManagementService _pageManagement;
        private readonly IFileStorageRepository _fileRepository;
        private readonly IPageManagementService _management;
        private readonly MvcFormFieldCollectionProxy.Factory _mvcFormFieldCollectionProxy;
        private readonly IFieldResultConverter _resultConverter;
        private readonly IMediator _mediator;

        public SaveItemRequestHandler
            (
                IndexingReadContext readModel,
                IPageManagementService pageManagement,
                IMediator mediator,
                IFileStorageRepository fileRepository,
                IPageManagementService management,
                MvcFormFieldCollectionProxy.Factory mvcFormFieldCollectionProxy,
                IFieldResultConverter resultConverter
            )
        {
            _readModel = readModel;
            _pageManagement = pageManagement;
            _mediator = mediator;
            _fileRepository = fileRepository;
            _management = management;
            _mvcFormFieldCollectionProxy = mvcFormFieldCollectionProxy;
            _resultConverter = resultConverter;
        }

        public async Task<Guid> Handle(SaveItemRequest message, CancellationToken cancellationToken)
        {
            // find the item and its parents
            var item = await _readModel.Items
                .Include(i => i.File)
                .Include(dto => dto.Queue)
                .FirstAsync(i => i.Id == message.ItemId, cancellationToken);

            // FirstAsync already throws when no item has this id, so this check only rejects items
            // that exist but have no linked file.
            if (item?.File == null)
                throw new InvalidOperationException();

            await updateFile(message.Collection, cancellationToken, item);
            // The claim is released only after the commit. If updateFile throws, the claim stays
            // in place.
            await releaseClaim(item.Id);
            return item.Queue.Id;
        }

        private async Task releaseClaim(Guid itemId)
        {
            await _mediator.Send(new ReleaseClaimCommand(itemId));
        }

        private async Task updateFile(IFormCollection formCollection, CancellationToken ct, ItemDto item)
        {
            var file = _fileRepository.Get(item.File.Id);
            var fileMetadata = file.Metadata;

            var newFileMetadata = await getMetadata(formCollection, item, ct);

            // The parsed values are merged onto the stored metadata object, and they reach storage
            // only through the following Commit.
            fileMetadata.MergeDifferences(newFileMetadata);

            await _fileRepository.Commit();
        }

        private async Task<IMetadataCollection> getMetadata(IFormCollection messageFormCollection, ItemDto item,
            CancellationToken ct)
        {
            // First throws if no indexing page lists the item's queue type. If several pages do,
            // the first one returned by GetPages is used.
            var indexingPage = _management.GetPages()
                .OfType<IIndexingPage>()
                .First(p => p.QueueTypes.Any(t => t.Id == item.Queue.TypeId));

            // Disabled fields are dropped, and the same filtered sequence goes to both the proxy
            // and the converter, so both work from the same field set.
            var fields = indexingPage.Fields
                .Where(f => f.Disabled == false);

            // The factory combines the raw form post with the field list. The converter then reads
            // that proxy back against the same fields to produce the metadata.
            var collProxy = _mvcFormFieldCollectionProxy.Invoke(messageFormCollection, fields);

            var metadataCollection = await _resultConverter.ParseFieldResults(collProxy, fields, ct);

            return metadataCollection;
        }
    }
}
