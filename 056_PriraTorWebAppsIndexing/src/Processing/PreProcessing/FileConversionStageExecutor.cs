/*
 * Pre-processing stage that produces a PDF preview for a stored file. Execute picks a converter
 * from the subject file's extension and the stage's per-format switches, trying email, Word,
 * Excel, PowerPoint and then TIFF; the first match runs and the others are not tried. Each
 * converter reads the subject, writes a PDF artefact tagged with the preview type and the stage's
 * type name as tool, commits the file repository and returns a success result. Email conversion
 * also stores each attachment and adds mail metadata. A missing file or an extension no rule
 * matches gives a skip result. Both kinds of result carry the next stage from the stage resolver.
 */
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Aspose.Cells;
using Aspose.Email;
using Aspose.Imaging;
using Aspose.Imaging.ImageOptions;
using Aspose.Slides;
using Aspose.Slides.Export;
using Aspose.Words;

using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Indexing.Services;
using Microsoft.EntityFrameworkCore.Internal;
using Serilog;
using SaveFormat = Aspose.Cells.SaveFormat;
using LoadFormat = Aspose.Words.LoadFormat;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing
{
    public class FileConversionStageExecutor : IPreProcessorStageExecutor
    {
        private readonly IFileStorageRepository _fileRepository;
        private readonly IStageResolverHelper _stageLocator;
        private readonly IFileStorageService _fileStorage;
        private IFileSystem _filesystem;
        /// <summary>
        /// Artefact type written on every PDF this stage creates, so previews can be told apart
        /// from other artefacts.
        /// </summary>
        public const string PreviewFileType = "http://artefacts.example/bundle/artefacts/type/preview";
        private ILogger _logger = Log.ForContext<FileConversionStageExecutor>();

        public FileConversionStageExecutor(
            IFileStorageRepository fileRepository,
            IStageResolverHelper stageLocator, IFileStorageService fileStorage,
            IFileSystem filesystem)
        {
            _fileRepository = fileRepository;
            _stageLocator = stageLocator;
            _fileStorage = fileStorage;
            _filesystem = filesystem;
        }

        /// <summary>
        /// The logger passed in replaces the class logger for this and later calls on the instance.
        /// The file and the stage come from the context; when the file is null no converter runs
        /// and a skip result is returned.
        /// </summary>
        public async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, ILogger logger, CancellationToken ct)
        {
            _logger = logger;

            var file = _fileRepository.Get(context.FileId);
            var stage = context.Stage as FileConversionStage;

            if (file != null)
            {
                if (isEmail(file) && stage.ConvertEmail)
                {
                    _logger.Debug("Running Email conversion");
                    return await convertEml(file, context);
                }

                if (isWordDocument(file) && stage.ConvertWord)
                {
                    _logger.Debug("Running Microsoft Word Document conversion");
                    return await convertDocx(file, context);
                }

                if (isExcelSpreadsheet(file) && stage.ConvertExcel)
                {
                    _logger.Debug("Running Microsoft Excel Spreadsheet conversion");
                    return await convertXlsx(file, context);
                }

                if (isPowerpointPresentation(file) && stage.ConvertPowerPoint)
                {
                    _logger.Debug("Running Microsoft Powerpoint Presentation conversion");
                    return await convertPptx(file, context);
                }

                if (isTiffDocument(file) && stage.ConvertTiff)
                {
                    _logger.Debug("Running Tif conversion");
                    return await convertTiff(file, context);
                }
            }

            logger.Debug("No rules match for conversion. Skipping");

            return skipResult(context);
        }

        /// <summary>
        /// Same shape as skipResult except IsSkip is false; both ask the resolver for the next
        /// stage, so the pipeline moves on whether the file was converted or skipped.
        /// </summary>
        private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context)
        {
            return new PreProcessorStageExecutionResult(context.JobId)
            {
                Splits = false,
                NextStage = getNextSage(context),
                IsSkip = false,
                IsError = false,
                IsIndexed = false,
                External = false,
            };
        }
        private PreProcessorStageExecutionResult skipResult(PreProcessorStageContext context)
        {
            return new PreProcessorStageExecutionResult(context.JobId)
            {
                Splits = false,
                NextStage = getNextSage(context),
                IsSkip = true,
                IsError = false,
                IsIndexed = false,
                External = false,
            };
        }
        
        private Guid? getNextSage(PreProcessorStageContext context)
        {
            return _stageLocator.GetNextStage(context);
        }

        /// <summary>
        /// The extension checks compare with ==, so they are case-sensitive: "deck.pptx" matches,
        /// but "DECK.PPTX" does not and falls through to the next rule or to a skip.
        /// </summary>
        private static bool isPowerpointPresentation(IFile pptx)
        {
            return Path.GetExtension(pptx.Subject.Name) == ".pptx" || Path.GetExtension(pptx.Subject.Name) == ".ppt";
        }

        private static bool isExcelSpreadsheet(IFile xlsx)
        {
            return Path.GetExtension(xlsx.Subject.Name) == ".xlsx" || Path.GetExtension(xlsx.Subject.Name) == ".xls";
        }

        private static bool isWordDocument(IFile docx)
        {
            return Path.GetExtension(docx.Subject.Name) == ".docx" || Path.GetExtension(docx.Subject.Name) == ".doc";
        }

        private static bool isEmail(IFile eml)
        {
            return Path.GetExtension(eml.Subject.Name) == ".eml" || Path.GetExtension(eml.Subject.Name) == ".msg";
        }

        private static bool isTiffDocument(IFile tiff)
        {
            return Path.GetExtension(tiff.Subject.Name) == ".tif" || Path.GetExtension(tiff.Subject.Name) == ".tiff";
        }

        /// <summary>
        /// Converts the message to MHTML in memory, loads that as a word-processing document and
        /// saves it as a PDF. Attachments are then stored and metadata added, and the file
        /// repository is committed once at the end.
        /// </summary>
        private async Task<PreProcessorStageExecutionResult> convertEml(IFile eml, PreProcessorStageContext context)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                MailMessage message;
                using (var stream = eml.Subject.Open())
                {
                    message = MailMessage.Load(stream);
                }

                message.Save(ms, Aspose.Email.SaveOptions.DefaultMhtml);
                // Saving leaves the stream at its end; without rewinding, the document loader
                // would read nothing.
                ms.Position = 0L;
                Document doc = new Document(ms, new Aspose.Words.LoadOptions
                {
                    LoadFormat = LoadFormat.Mhtml
                });
                
                // ChangeExtension replaces the last extension, so "note.msg" gives the artefact
                // name "note.pdf".
                var artefact = eml.Artefacts.Create(System.IO.Path.ChangeExtension(eml.Subject.Name, "pdf"));

                artefact.Info.Tool = typeof(FileConversionStage).FullName;
                artefact.Info.Type = PreviewFileType;

                using (var stream = artefact.Open())
                {
                    doc.Save(stream, global::Aspose.Words.SaveFormat.Pdf);
                }
                
                // Each attachment becomes a new attachment entry named after the original
                // attachment; the finally block closes its stream even if saving throws.
                foreach (Attachment attachment in message.Attachments as Collection<Attachment>)
                {
                    var stream = eml.Attachments.Create(attachment.Name).Open();
                    try
                    {
                        attachment.Save(stream);
                    }
                    finally
                    {
                        stream?.Dispose();
                    }
                }

                AddMetadata(message, eml);
            }

            await _fileRepository.Commit();
            
            return successResult(context);
        }

        /// <summary>
        /// The source stream is closed once the document has loaded, before the artefact is opened
        /// for writing.
        /// </summary>
        private async Task<PreProcessorStageExecutionResult> convertDocx(IFile docx, PreProcessorStageContext context)
        {
            Document wordDocument;
            using (var stream = docx.Subject.Open())
            {
                wordDocument = new Document(stream);
            }

            var artefact = docx.Artefacts.Create(System.IO.Path.ChangeExtension(docx.Subject.Name, "pdf"));
            
            artefact.Info.Tool = typeof(FileConversionStage).FullName;
            artefact.Info.Type = PreviewFileType;
            
            using (var stream = artefact.Open())
            {
                wordDocument.Save(stream, global::Aspose.Words.SaveFormat.Pdf);
            }

            await _fileRepository.Commit();
            
            return successResult(context);
        }

        private async Task<PreProcessorStageExecutionResult> convertXlsx(IFile xlsx, PreProcessorStageContext context)
        {
            Workbook spreadsheet;
            using (var stream = xlsx.Subject.Open())
            {
                spreadsheet = new Workbook(stream);
            }

            var artefact = xlsx.Artefacts.Create(System.IO.Path.ChangeExtension(xlsx.Subject.Name, "pdf"));

            artefact.Info.Tool = typeof(FileConversionStage).FullName;
            artefact.Info.Type = PreviewFileType;
         
            using (var stream = artefact.Open())
            {
                spreadsheet.Save(stream, SaveFormat.Pdf);
            }

            await _fileRepository.Commit();

            return successResult(context);
        }

        private async Task<PreProcessorStageExecutionResult> convertPptx(IFile pptx, PreProcessorStageContext context)
        {
            Presentation presentation;
            using (var stream = pptx.Subject.Open())
            {
                presentation = new Presentation(stream);
            }

            var artefact = pptx.Artefacts.Create(System.IO.Path.ChangeExtension(pptx.Subject.Name, "pdf"));

            artefact.Info.Tool = typeof(FileConversionStage).FullName;
            artefact.Info.Type = PreviewFileType;
            
            using (var stream = artefact.Open())
            {
                presentation.Save(stream, global::Aspose.Slides.Export.SaveFormat.Pdf);
            }
            
            await _fileRepository.Commit();

            return successResult(context);
        }

        /// <summary>
        /// Copies the subject into a temporary file first, then loads the image from there and
        /// saves it as a PDF.
        /// </summary>
        private async Task<PreProcessorStageExecutionResult> convertTiff(IFile tiff, PreProcessorStageContext context)
        {
            // GetTempFileName creates an empty file at path; the stream below opens a second name
            // with a .tiff extension, and that placeholder is deleted once the stream exists.
            var path = _filesystem.Path.GetTempFileName();
            var tempFilePath = _filesystem.Path.ChangeExtension(path, "tiff");

            // DeleteOnClose removes the temporary .tiff file when the stream is disposed at the
            // end of the method. CreateNew makes opening fail if that name already exists.
            await using var source = _filesystem.FileStream.Create(tempFilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
            _filesystem.File.Delete(path);
            // The copy runs with CancellationToken.None, so nothing can cancel it partway.
            await _fileStorage.ReadSubject(context.FileId, source, CancellationToken.None);

            // ReadSubject leaves the position at the end of the copied data; rewinding lets
            // Image.Load read from the start.
            source.Position = 0;

            var artefact = tiff.Artefacts.Create(System.IO.Path.ChangeExtension(tiff.Subject.Name, "pdf"));

            artefact.Info.Tool = typeof(FileConversionStage).FullName;
            artefact.Info.Type = PreviewFileType;
            
            await using (var destStream = artefact.Open())
            {
                using (var image = Image.Load(source))
                {
                    // The PDF save runs through Task.Run on a thread-pool thread while the image
                    // and destination stream stay open around it.
                    await Task.Run(() =>
                    {
                        image.Save(destStream, new Aspose.Imaging.ImageOptions.PdfOptions());
                    });
                }
            }
            
            await _fileRepository.Commit();

            return successResult(context);
        }

        /// <summary>
        /// Adds four single-value items: recipients, subject, sender and date. The recipient value
        /// joins every To address with ";", so two recipients give their two addresses separated by
        /// one semicolon. The date uses the "O" round-trip format.
        /// </summary>
        private void AddMetadata(MailMessage message, IFile eml)
        {
            eml.Metadata.Add(new SingleMetadataItem("mail.toAddress")
            {
                Value = message.To.Select(a => a.Address).Join(";")
            });
            eml.Metadata.Add(new SingleMetadataItem("mail.subject")
            {
                Value = message.Subject
            });
            eml.Metadata.Add(new SingleMetadataItem("mail.fromAddress")
            {
                Value = message.From.Address
            });
            eml.Metadata.Add(new SingleMetadataItem("mail.timestamp")
            {
                Value = message.Date.ToString("O")
            });
        }
    }
}
