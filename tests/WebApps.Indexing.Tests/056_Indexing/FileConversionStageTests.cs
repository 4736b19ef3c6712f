/*
 * Runs the file conversion stage through a small Autofac container holding the page service, the
 * stage resolver, the executor factory, the stage's executor and every conversion runner found in
 * the executor's assembly. Each test passes a file name and text content to the shared helper. The
 * helper stores the file, builds a page with the conversion stage followed by a note stage, and
 * runs the executor. It returns the result, the file as stored afterwards and the id of the
 * following stage. The tests then inspect the file's artefacts, attachments and metadata, reading
 * PDF text with PdfPig.
 */
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using MimeKit;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata.Values;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The file conversion pre-processing stage as the app resolves it (the page's stage, its executor through the
/// executor factory, the runners from the container): a file of a converted kind gets a PDF preview artefact and
/// the job moves on to the next stage; an e-mail's attachments are taken out and, when recursive, converted too;
/// a file of no converted kind is skipped.
/// </summary>
public class FileConversionStageTests : IDisposable
{
    /// <summary>
    /// The artefact type that every conversion preview is expected to carry.
    /// </summary>
    private const string PreviewType = "http://norvetra.prirator.com.au/bundle/artefacts/type/preview";
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_csv_file_gets_a_pdf_preview_of_its_cells_and_the_job_moves_on()
    {
        // The amount is quoted because it contains a comma, so it must come out as one cell,
        // 1,250.00.
        var (result, file, next) = await convert("totals.csv", "Invoice,Amount\nINV-1001,\"1,250.00\"\n", recursive: false);

        Assert.False(result.IsError || result.IsSkip);
        // After a successful conversion the result names the note stage as the next stage.
        Assert.Equal(next, result.NextStage);
        var preview = file.Artefacts.Single();
        // The preview takes the file's name with a .pdf extension and names the stage type as its
        // tool.
        Assert.Equal(("totals.pdf", PreviewType, typeof(FileConversionStage).FullName), (preview.Info.Name, preview.Info.Type, preview.Info.Tool));
        var text = pdfText(preview.Open());
        Assert.Contains("INV-1001", text);
        Assert.Contains("1,250.00", text);
    }

    [Fact]
    public async Task A_recursive_run_takes_an_emails_attachments_out_converts_them_and_records_the_mail_metadata()
    {
        var message = new MimeMessage { Subject = "March invoices" };
        message.From.Add(new MailboxAddress("Accounts", "accounts@example.test"));
        message.To.Add(new MailboxAddress("Inbox", "inbox@example.test"));
        var body = new BodyBuilder { TextBody = "Please find the lines attached." };
        body.Attachments.Add("lines.csv", System.Text.Encoding.UTF8.GetBytes("Line,Total\nL-7,99.50\n"));
        message.Body = body.ToMessageBody();
        using var mime = new MemoryStream();
        // The message is written out as MIME and passed to the helper as UTF-8 text, which the
        // helper turns back into bytes.
        message.WriteTo(mime);

        var (result, file, _) = await convert("mail.eml", System.Text.Encoding.UTF8.GetString(mime.ToArray()), recursive: true);

        Assert.False(result.IsError || result.IsSkip);
        // The file's attachments hold the subject itself plus the attachment taken out of the
        // mail, and the one that is not the subject must be lines.csv.
        Assert.Equal("lines.csv", file.Attachments.Select(a => a.Info.Name).Single(n => n != file.Subject.Name));
        var previews = file.Artefacts.ToDictionary(a => a.Info.Name);
        // An attachment's preview is named under the attachment's own name, and the mail's preview
        // after the mail. Keys are sorted so the order of the artefacts does not matter.
        Assert.Equal(new[] { "lines.csv/lines.pdf", "mail.pdf" }, previews.Keys.Order());
        Assert.Contains("Please find the lines attached.", pdfText(previews["mail.pdf"].Open()));
        Assert.Contains("L-7", pdfText(previews["lines.csv/lines.pdf"].Open()));
        // Subject and addresses are recorded on the file as mail.* metadata.
        Assert.Equal("March invoices", value(file, "mail.subject"));
        Assert.Equal("accounts@example.test", value(file, "mail.fromAddress"));
        Assert.Equal("inbox@example.test", value(file, "mail.toAddress"));
    }

    [Fact]
    public async Task A_file_of_no_converted_kind_is_skipped_without_artefacts()
    {
        var (result, file, next) = await convert("notes.txt", "nothing to convert", recursive: true);

        // A skip is not an error, and the result still points at the next stage.
        Assert.True(result.IsSkip);
        Assert.False(result.IsError);
        Assert.Equal(next, result.NextStage);
        Assert.Empty(file.Artefacts);
    }

    /// <summary>
    /// Stores the file, puts a conversion stage and a stage after it on a page, resolves the stage's executor as
    /// the coordinator does and runs it; returns the result, the file as stored after the run and the next stage.
    /// </summary>
    private async Task<(PreProcessorStageExecutionResult, IFile, Guid)> convert(string name, string content, bool recursive)
    {
        // Recursive decides whether attachments taken out of a mail are converted as well.
        var conversion = new PreProcessingStage { Name = "Convert", ShortName = "convert", Processor = new ConverterPreProcessingStage { Recursive = recursive } };
        var last = new PreProcessingStage { Name = "Last", Processor = new AddNotePreProcessorStage { Title = "Done", Message = "Done" } };
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        var page = new RIAPage { Id = "idx", Name = "Invoices", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        page.PreProcessing.Stages.AddRange(new[] { conversion, last });
        settings.Cached.AppPages.Add(page);
        var pages = new LegacyPageManagementService(settings.Cached);
        var indexingPage = pages.GetPages().OfType<IIndexingPage>().Single();
        var stage = indexingPage.PreProcessors.OfType<FileConversionStage>().Single();
        // The content is stored as UTF-8 bytes under the given name; the csv, eml and txt cases
        // differ only in name and content.
        var fileId = await _store.StoreFile(name, System.Text.Encoding.UTF8.GetBytes(content));

        PreProcessorStageExecutionResult result;
        using (var scope = _store.Services.CreateScope())
        {
            var builder = new ContainerBuilder();
            // The file repository comes from the store's scope, so the executor writes to the same
            // store the test reads back from.
            builder.RegisterInstance(scope.ServiceProvider.GetRequiredService<IFileStorageRepository>()).As<IFileStorageRepository>();
            builder.RegisterInstance<IPageManagementService>(pages);
            builder.RegisterInstance<IStageResolverHelper>(new StageResolverHelper(pages));
            builder.RegisterType<DefaultPreProcessorStageExecutorFactory>().As<IPreProcessorStageExecutorFactory>();
            builder.RegisterType<FileConversionStageExecutor>().As<IPreProcessorStageExecutor<FileConversionStage>>();
            // Every IFileConversionRunner type in the executor's assembly is registered under its
            // own type.
            builder.RegisterAssemblyTypes(typeof(FileConversionStageExecutor).Assembly).AssignableTo<IFileConversionRunner>().AsSelf();
            builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
            await using var container = builder.Build();
            // The executor is taken from the factory by stage id rather than constructed directly,
            // so the factory's stage lookup is exercised too.
            var executor = await container.Resolve<IPreProcessorStageExecutorFactory>().For(stage.Id, NullLogger.Instance);
            // The item id is a fresh Guid that names no stored item.
            result = await executor.Execute(new PreProcessorStageContext(Guid.NewGuid(), Guid.NewGuid(), stage, fileId, indexingPage) { StageId = stage.Id },
                stage, CancellationToken.None);
        }

        // A new scope reads the file as committed after the run.
        var after = _store.Services.CreateScope();
        return (result, after.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(fileId), last.Id);
    }

    /// <summary>
    /// Throws if the metadata id is missing or repeated, or if its value is not a single string.
    /// </summary>
    private static string value(IFile file, string id) => (string)((SingleMetadataItem)file.Metadata.Single(m => m.Id == id)).Value;

    /// <summary>
    /// Words on a page are joined by spaces and pages by newlines. The passed stream is disposed
    /// along with the document.
    /// </summary>
    private static string pdfText(Stream pdf)
    {
        using (pdf)
        using (var document = UglyToad.PdfPig.PdfDocument.Open(pdf))
            return string.Join("\n", document.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))));
    }
}
