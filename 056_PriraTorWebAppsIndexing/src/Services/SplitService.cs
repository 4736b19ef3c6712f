/*
 * Splits one PDF at a page. The pages from the target index to the end become a new file, and the
 * pages before it are written back over the source item's subject. Split loads the item and its
 * stored file and picks the PDF to read through guardFileType, which falls back to a generated PDF
 * artefact when the subject is not a PDF. It does the cutting on delete-on-close temporary files,
 * then saves the new file, commits the overwritten original and sends a SplitItemCommand. The
 * result carries the new item id and both names.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util;
using MediatR;
using Serilog;
using Aspose.Pdf.Facades;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using IFile = PriraTor.WebApps.FileManagement.IFile;

namespace PriraTor.WebApps.Indexing.Services
{
    public class SplitService : ISplitService
    {
        private readonly IFileSystem _filesystem;
        private readonly IFileStorageRepository _fileRepository;
        private readonly IFileCreationFacade _filesystemFacade;
        private readonly IRepository<IDomainEvent> _repository;
        private readonly IMediator _mediator;
        private readonly ILogger _logger = Log.ForContext<SplitService>();
       
        public SplitService(IFileSystem filesystem,
            IFileStorageRepository fileRepository,
            IRepository<IDomainEvent> repository, IMediator mediator,
            IFileCreationFacade filesystemFacade)
        {
            _filesystem = filesystem;
            _fileRepository = fileRepository;
            _repository = repository;
            _mediator = mediator;
            _filesystemFacade = filesystemFacade;
        }

        /// <summary>
        /// Returns the subject stream when the subject name ends in .pdf, in any case. Otherwise it
        /// returns the first artefact whose generated parent is this file and whose type is not
        /// thumbnail, or null when there is none. The caller disposes the stream.
        /// </summary>
        private Stream guardFileType(IFile file)
        {
            IArtefact? artefactFile = null;
           
            if (!string.Equals(Path.GetExtension(file.Subject.File.Info.Name), ".pdf", StringComparison.InvariantCultureIgnoreCase))
            {
                _logger.Information("Unable to find supported pdf subject file");
                artefactFile = file.Artefacts.Where(y =>
                    {
                        var parent = getGeneratedParent(file, y);
                        return parent.HasValue && parent.Value == file.Id && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail";
                    }).FirstOrDefault();
                
                if (artefactFile == null)
                {
                    _logger.Warning("Unable to find supported pdf subject file artefact. Skipping stage");
                    return null;
                }
            }
           
            var subjectStream = artefactFile != null ? artefactFile.Open() : file.Subject.Open();
            
            _logger.Information("PDF file found for splitting");
            
            return subjectStream;
        }

        /// <summary>
        /// Works out which file an artefact was generated from, using its slash-separated name. A
        /// name with one segment, such as scan.pdf, belongs to the file itself, while att/page.pdf
        /// belongs to the attachment named att, whose Id is parsed as a Guid. If no such attachment
        /// exists the result is null, and a non-GUID Id makes Guid.Parse throw.
        /// </summary>
        private static Guid? getGeneratedParent(IFile file, IArtefact attachment)
        {
            var names = attachment.Info.Name.Split('/').ToList();

            if (names.Count() == 1)
                return file.Id;

            var parentName = string.Join('/', names.Take(names.Count - 1));
            var parentInfo = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName)?.Info;
            if (parentInfo != null)
                return Guid.Parse(parentInfo.Id);
            
            return null;
        }

        public async Task<SplitItemResult> Split(Guid sourceId, SplitTargets targets, IPrincipal? user = null)
        {
            // Exactly one target is accepted; zero or several throw before anything is loaded.
            if (targets.Targets.Count() != 1)
                throw new InvalidOperationException("Split only supports a single target");
            
            var item = _repository.Get<Item>(sourceId);
            var sourceFile = _fileRepository.Get(item.FileId);
            var target = targets.Targets.Single();


            var pageNumber = target.Index;

            var targetPath = string.Empty;

            // Without a name, the target name is built from the source name, so Invoice.tiff with
            // SplitNumber 2 gives Invoice (split 2).pdf. ChangeExtension below also forces a pdf
            // extension on any given name, so Part B.docx becomes Part B.pdf.
            if (string.IsNullOrEmpty(target.Name))
            {
                var targetFileName = Path.GetFileNameWithoutExtension(sourceFile.Subject.Name);
                if (target.SplitNumber.HasValue)
                {
                    targetFileName+= $" (split {target.SplitNumber}).pdf";
                }
                else
                    targetFileName += " (split).pdf";
                targetPath = targetFileName;
                
            }
            else
            {
                targetPath = target.Name;
            }

            var targetNameWithExtension = _filesystem.Path.ChangeExtension(targetPath, "pdf");
            
            _logger.Debug("Beginning to split a document: " + sourceFile.Subject.Name);
            
            var pdfEditor = new PdfFileEditor();
           
            // GetTempFileName creates an empty file, so Truncate can open it; DeleteOnClose
            // removes each temp file when its await using scope disposes it.
            await using var tempOriginalStream = _filesystem.FileStream.Create(_filesystem.Path.GetTempFileName(), FileMode.Truncate, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
            await using var subjectStream = guardFileType(sourceFile);
            if (subjectStream == null)
                throw new InvalidOperationException("No pdf subject or artefact found to split");
            await subjectStream.CopyToAsync(tempOriginalStream);
            // Rewound so the splitter reads the copied PDF from its start.
            tempOriginalStream.Position = 0;

            await using var tempTargetStream = _filesystem.FileStream.Create(_filesystem.Path.GetTempFileName(), FileMode.Truncate, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
            
            _logger.Debug($"Splitting pages: {pageNumber} to {targetNameWithExtension}");
            // With a 10-page PDF and Index 4, pages 4 to 10 go to the target stream.
            pdfEditor.SplitToEnd(tempOriginalStream, pageNumber, tempTargetStream);

            // The first split read the stream to its end, so it is rewound before the second
            // split.
            tempOriginalStream.Position = 0;
            
            await using var tempSourceStream = _filesystem.FileStream.Create(_filesystem.Path.GetTempFileName(), FileMode.Truncate, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);

            _logger.Debug($"Splitting pages: {pageNumber} to {targetNameWithExtension}");
            // Pages 1 to Index minus 1 stay with the source, here pages 1 to 3, so the two parts
            // together hold every page once.
            pdfEditor.SplitFromFirst(tempOriginalStream, pageNumber - 1, tempSourceStream);
            
            // Create split file
            var targetFile = await _filesystemFacade.Create(
                tempTargetStream,
                targetNameWithExtension,
                (target.Metadata ?? MetadataCollection.Empty), user);

            // Overwrite original file
            await sourceFile.Subject.Create(sourceFile.Subject.Name, overwrite: true);
            // The source subject keeps its name but now holds only the leading pages. The target
            // file already exists before this overwrite, and Commit runs only after this stream is
            // closed.
            await using (var sourceStream = sourceFile.Subject.Open())
            {
                tempSourceStream.Position = 0;
                await tempSourceStream.CopyToAsync(sourceStream);
            }
            await _fileRepository.Commit();

            // The first id returned by the command becomes the ItemId of the result.
            var splitResult = await _mediator.Send(new SplitItemCommand(sourceId, new[] {targetFile.Id}, user?.GetUserId()));
            
            _logger.Debug("successfully split document: " + sourceFile.Subject.Name + " and " + targetNameWithExtension);
            
            return new SplitItemResult()
            {
                ItemId = splitResult.First(), FileId = targetFile.Id, NewItemName = targetNameWithExtension, OriginalItemName = sourceFile.Subject.Name
            };
        }
    }
}
