/*
 * Loads an email message and renders a PDF preview by saving it as MHTML in memory, then reloading
 * that with Aspose.Words. Each mail attachment is written to a new bundle attachment, and the
 * result carries the recipients, sender, subject and timestamp as metadata. The executor queues
 * the returned attachments, so embedded messages are converted in turn.
 */
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Words;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using Attachment = Aspose.Email.Attachment;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion.Runners;

internal class EmlConversionRunner : IFileConversionRunner
{
    public async Task<IConversionResult> Convert(Stream input, IConversionContext context, CancellationToken cancellationToken)
    {
        await using var pdfStream = new MemoryStream();

        var message = MailMessage.Load(input);

        await renderMessage(context, message, pdfStream, cancellationToken);

        // Extraction starts here. In the initializer below, Metadata is assigned before this task
        // is awaited.
        var task = extractAttachments(context, message);

        return new ConversionResult
        {
            Metadata = getMetadata(message),
            Attachments = await task,
            Success = true
        };
    }

    private static async Task<IEnumerable<IAttachment>> extractAttachments(IConversionContext context, MailMessage message)
    {
        var attachments = new List<IAttachment>();

        // extract attachments
        foreach (var mAttach in message.Attachments)
        {
            // Embedded messages get ".msg" appended, so "Fwd" becomes "Fwd.msg" and the executor's
            // email runner matches it by extension.
            var attachment = context.CreateAttachment(mAttach.ContentType.MediaType == "message/rfc822" ? mAttach.Name + ".msg" : mAttach.Name);

            attachments.Add(attachment);

            // No cancellation token is passed, so each save runs to completion once queued.
            await Task.Run(() =>
            {
                using var stream = attachment.Open();
                mAttach.Save(stream); // Save attachment content to stream
            });
        }

        return attachments;
    }

    private static async Task renderMessage(IConversionContext context, MailMessage message, MemoryStream pdfStream, CancellationToken cancellationToken)
    {
        await Task.Run(() =>
        {
            // At this point the stream holds MHTML, not PDF; the PDF is written later to the
            // artefact stream.
            message.Save(pdfStream, Aspose.Email.SaveOptions.DefaultMhtml);
        }, cancellationToken);


        // The stream must be rewound after the save, otherwise Aspose.Words would read from its
        // end and find no content.
        pdfStream.Position = 0;
        var document = new Document(pdfStream, new Aspose.Words.Loading.LoadOptions
        {
            LoadFormat = Aspose.Words.LoadFormat.Mhtml
        });

        var artefact = context.CreateArtefact("pdf");
        artefact.Info.Tool = typeof(FileConversionStage).FullName;
        artefact.Info.Type = "http://norvetra.prirator.com.au/bundle/artefacts/type/preview";

        await using (var stream = artefact.Open())
            await Task.Run(() => document.Save(stream, Aspose.Words.SaveFormat.Pdf), cancellationToken);
    }

    private static MetadataCollection getMetadata(MailMessage message)
    {

        var collection = new MetadataCollection
        {
            new SingleMetadataItem("mail.toAddress")
            {
                // Recipient addresses are joined with ";", for example "a@x;b@y". The date uses
                // the round-trip "O" format.
                Value = string.Join(";", message?.To?.Select(a => a.Address))
            },
            new SingleMetadataItem("mail.subject")
            {
                Value = message?.Subject
            },
            new SingleMetadataItem("mail.fromAddress")
            {
                Value = message?.From?.Address
            },
            new SingleMetadataItem("mail.timestamp")
            {
                Value = message.Date.ToString("O")
            },
        };

        return collection;
    }
}
