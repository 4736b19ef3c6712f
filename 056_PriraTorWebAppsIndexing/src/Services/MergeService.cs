/*
 * Merges several items into a target item by joining their PDF files into one document and
 * combining their metadata onto the target. Item ids are resolved to file ids through the read
 * model, and the files are loaded from the file storage repository. Aspose's PdfFileEditor
 * concatenates the PDFs into a temporary file, which then overwrites the target's file. After the
 * repository commit, a MergeItemCommand is sent through MediatR.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Aspose.Pdf.Facades;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Contracts.Commands;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Metadata;
using MediatR;
using Microsoft.EntityFrameworkCore;
using MimeTypeMap.List;

namespace PriraTor.WebApps.Indexing.Services
{
    public class MergeService : IMergeService
    {
        private readonly IndexingReadContext _read;
        private readonly IFileStorageRepository _fileRepository;
        private readonly IFileSystem _filesystem;
        private readonly IMediator _mediator;

        public MergeService(
            IndexingReadContext read,
            IFileStorageRepository fileRepository,
            IFileSystem filesystem,
            IMediator mediator
        ){
            _read = read;
            _fileRepository = fileRepository;
            _filesystem = filesystem;
            _mediator = mediator;
        }

        public async Task Merge(System.Guid targetId, System.Guid[] items)
        { 
            // The target is added to the lookup so it is checked along with the others, and
            // Distinct drops a target that is also listed in items.
            var allIds = items.Concat(new []{targetId}).Distinct();

            var itemFileIds = await _read.Items.Where(dto => allIds.Any(id => id == dto.Id)).Select(dto => new {itemId = dto.Id, fileId = dto.File.Id}).ToDictionaryAsync(arg => arg.itemId, arg => arg.fileId);

            var files = (await _fileRepository.Get(itemFileIds.Values.ToArray(), new FileDetailInclusions{History = false})).ToDictionary(file => file.Id, file => file);

            // Keys each loaded file by item id, so the loop below can look up a file directly by
            // item id.
            var fileIds = itemFileIds.ToDictionary(pair => pair.Key,
                pair => files[pair.Value]
            );

            // An id with no matching item row is missing from the dictionary, so the merge aborts
            // here before any file is written.
            if(!allIds.All(guid => itemFileIds.ContainsKey(guid)))
                throw new System.InvalidOperationException("One or more provided item id's does noe exist");

            var fileAspose = new PdfFileEditor();
            var target = _fileRepository.Get(itemFileIds[targetId]);
            var meta = target.Metadata.CloneDeep();

            var sources = new List<Stream>();
            // The target comes first unless the caller already listed it in items, in which case
            // the caller's order stands; for example, target T with items [A,B] gives T,A,B.
            foreach (var id in items.Any(i => i == targetId)? items :new [] {targetId}.Concat(items))
            {
                var file = fileIds[id];

                var type = MimeTypeMap.List.MimeTypeMap.GetMimeType(Path.GetExtension(file.Subject?.Name))
                    .FirstOrDefault();

                // Metadata is merged for every item, including non-PDF items that the check below
                // skips.
                meta.MergePopulatedItems(file.Metadata, true);

                if (type != "application/pdf")
                    continue;

                file.Metadata.Merge(target.Metadata);

                sources.Add(file.Subject.Open());
            }

            // DeleteOnClose removes the temporary file when it is disposed at the end of the
            // method.
            using var tmp = _filesystem.FileStream.Create(_filesystem.Path.GetTempFileName(), FileMode.Truncate, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);

            fileAspose.Concatenate(sources.ToArray(), tmp);

            foreach (var source in sources)
                source.Dispose();

            tmp.Position = 0;

            await target.Subject.Create(target.Subject.Name, true);

            using (var writable = target.Subject.Open())
                await tmp.CopyToAsync(writable);

            target.Metadata = meta;

            await _fileRepository.Commit();

            // Except removes the target, so the command lists only the absorbed items.
            await _mediator.Send(new MergeItemCommand(targetId, items.Except(new []{targetId})));
        }
    }
}
