/*
 * Combines the PDF files of several items into one new item in the master item's queue, and
 * returns the ids of the items whose files went into it. The master item and its file give the new
 * file's name, its metadata, its size and its queue. Each requested item is loaded from the event
 * store and its file from file storage. Only PDF files are opened and concatenated into an
 * in-memory stream. The new file is created through the file facade, then a new item is enqueued
 * and committed.
 */
using PriraTor.WebApps.FileManagement;
using MediatR;
using MimeTypeMap.List;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Metadata;
using Aspose.Pdf.Facades;
using Path = System.IO.Path;
using System.Security.Principal;
using PriraTor.WebApps.API.Contracts;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

/// <summary>
/// Is resolved by MediatR for MergeItemsRequest; the returned list holds only the ids whose files
/// were concatenated, in request order.
/// </summary>
class MergeItemsRequestHandler : IRequestHandler<MergeItemsRequest, List<Guid>>
{
    private readonly IPrincipal _principal;
    private readonly IFileStorageRepository _fileRepository;
    private readonly PriraTor.WebApps.Common.Infrastructure.EventStore.IRepository<
        PriraTor.WebApps.Common.Domain.IDomainEvent> _repository;
    private readonly IFileCreationFacade _filesystemFacade;

    public MergeItemsRequestHandler(IPrincipal principal, IFileStorageRepository fileRepository,IRepository<IDomainEvent> repository,IFileCreationFacade filesystemFacade)
    {
        _principal = principal;
        _fileRepository = fileRepository;
        _repository = repository;
        _filesystemFacade = filesystemFacade;
    }
    public async Task<List<Guid>> Handle(MergeItemsRequest request, CancellationToken cancellationToken)
    {
        var mergedItems = new List<Guid>();
        // Aspose facade used to join the collected PDF streams into one output stream.
        var fileManipulation = new PdfFileEditor();

     
        // The master item only supplies the name, size, metadata and queue of the result; its
        // pages are merged only when its id is also in ItemIds.
        var masterItem = _repository.Get<Item>(request.SourceItemId);
        var masterFile = _fileRepository.Get(masterItem.FileId);

       

        // Collects the opened source streams in request order, which becomes the page order of the
        // merged document.
        var streams = new List<Stream>();
        var newFileStream = new MemoryStream();

        try
        {
       
            // Example: ItemIds [A.pdf, B.docx, C.pdf] gives a document with A's pages then C's,
            // and returns [A, C]; B is skipped without an error.
            foreach (var itemId in request.ItemIds)
            {
                var sourceItem = _repository.Get<Item>(itemId);
        
            
                var fileEntity =  _fileRepository.Get(sourceItem.FileId);

                // The MIME type comes only from the file name's extension, so a PDF whose name
                // ends in another extension is not merged.
                var documentMimeType = 
                    MimeTypeMap.List.MimeTypeMap.GetMimeType(Path.GetExtension(fileEntity.Subject?.Name))
                        .FirstOrDefault();
                if (documentMimeType == "application/pdf")
                {
                    fileEntity.Metadata = getExistingMetadata(masterItem.FileId);
                    fileEntity.Metadata.Merge(masterFile.Metadata);
                    
                    streams.Add(fileEntity.Subject.Open());
                    mergedItems.Add(itemId);
                }
            }

            // Concatenate writes to newFileStream, leaving its position at the end, so it is
            // rewound before the facade reads it.
            fileManipulation.Concatenate(streams.ToArray(), newFileStream);
            newFileStream.Position = 0;
            foreach (var stream in streams)
            {
                stream?.Dispose();
            }

            // Uses a deep clone so the merge does not change the master file's stored metadata
            // collection.
            var metadata = getExistingMetadata(masterItem.FileId)
                .Merge(masterFile.Metadata);
            var newFile = await
                _filesystemFacade.Create(newFileStream, masterFile.Subject.Name, metadata, _principal);

            var item = Item.Create(masterItem.QueueId, newFile.Id, _principal.Identity.Name, masterFile.Subject.Name,
                masterFile.Subject.Length);
            item.Enqueue();
            _repository.Add(item);

            // The new item and its events are persisted only here, after the file has been
            // created.
            await _repository.UnitOfWork.Commit(cancellationToken);
            
            return mergedItems;
        }
        finally
        {
           // The merged bytes live in memory until the facade call has finished, and are released
           // even when creation or commit throws.
           newFileStream.Dispose();
        }
    }

    /// <summary>
    /// Reloads the file and returns a deep copy of its metadata, so callers can merge into it
    /// without touching the stored entity.
    /// </summary>
    IMetadataCollection getExistingMetadata(Guid fileId)
    {
        var fileEntity = _fileRepository.Get(fileId);
        var metaDataClone = fileEntity.Metadata.CloneDeep();

        return metaDataClone;
    }
}
