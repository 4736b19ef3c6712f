/*
 * Loads the document splitter through the connector host and checks how it splits a PDF batch
 * using an XML index with one entry per page. Split builds a blank PDF of the requested page
 * count, writes the index beside it and calls the host's upload service. It returns the result,
 * the output folder and the index path. The tests then count the pages in each output file and
 * check whether the index was removed. Each test gets its own temporary folder and host, and both
 * are disposed together.
 */
using Connectors.Tests.ConnectorHost;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Tests.DocumentSplitter;

/// <summary>The document splitter, loaded by the connector host through its manifest, splits a PDF by its KFI index.</summary>
public sealed class DocumentSplitterTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("splitter").FullName;
    private readonly ConnectorHostFixture _host = new(typeof(global::DocumentSplitter.PdfInvoiceSplitter).Assembly.Location);

    public void Dispose()
    {
        _host.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// One index entry: FileName names the output file and PageNumber is the 1-based page of the
    /// batch, while ABN and InvoiceNumber tell invoices apart.
    /// </summary>
    private static string Page(string file_name, string abn, string invoice, int page) =>
        $"<file><FileName>{file_name}</FileName><ABN>{abn}</ABN><InvoiceNumber>{invoice}</InvoiceNumber><InvoiceDate /><DocumentType>Invoice</DocumentType><PageNumber>{page}</PageNumber><AccountNumber /></file>";

    private static int PageCount(string path)
    {
        using var stream = File.OpenRead(path);
        // Opens the PDF and returns its page count; the stream is closed on return.
        return new PdfFileEx(stream).PageCount;
    }

    /// <summary>Uploads in/batch.pdf of page_count pages with in/batch.xml holding the given index entries, to out/.</summary>
    private async Task<(Result<UploadDocumentResult> Result, string Output, string IndexPath)> Split(int page_count, params string[] pages)
    {
        var input = Directory.CreateDirectory(Path.Combine(_folder, "in")).FullName;
        var document_path = Path.Combine(input, "batch.pdf");
        var pdf = new PdfFixedDocument();
        for (var i = 0; i < page_count; i++)
        {
            pdf.Pages.Add();
        }
        pdf.Save(document_path);

        var index_path = Path.Combine(input, "batch.xml");
        // The entries are joined inside the index's root element in the order given.
        File.WriteAllText(index_path, "<prirator_kfi_indexes>" + string.Concat(pages) + "</prirator_kfi_indexes>");

        var output = Path.Combine(_folder, "out");
        // CopyIndexFile is false, so the index is not copied into the output folder.
        var result = await _host.Client<IUploadDocumentService>().UploadDocumentAsync(new UploadDocumentRequest
        {
            ConnectorId = "DocumentSplitter",
            ActionId = "SplitInvoicesUpload",
            Context = Contracts.Context(),
            ConnectionSettings = [],
            UploadSettings = [Contracts.Setting("OutputFolder", output), Contracts.Setting("CopyIndexFile", "false")],
            FieldSet = Contracts.FieldSet(),
            DocumentPath = document_path,
            IndexFilePath = index_path
        }, CancellationToken.None);
        return (result, output, index_path);
    }

    [Fact]
    public async Task Upload_splits_the_pdf_into_one_file_per_invoice_and_removes_the_index()
    {
        var manifest = _host.Client<IConnectorHostService>().GenerateManifest();
        Assert.True(manifest.IsSuccess, manifest.ErrorInfo?.Message);
        Assert.Contains(manifest.Value!.ClientConnectors, connector => connector.Id == "DocumentSplitter");

        // Pages 1 and 2 belong to inv-1 and page 3 to inv-2, so inv-1.pdf should have 2 pages and
        // inv-2.pdf 1.
        var (result, output, index_path) = await Split(3, Page("inv-1", "111", "A1", 1), Page("inv-1", "111", "A1", 2), Page("inv-2", "222", "B7", 3));

        Assert.True(result.IsSuccess, result.ErrorInfo?.Message);
        Assert.Equal(ActionResult.UserAccepted, result.Value!.ActionResult);
        Assert.Equal(2, PageCount(Path.Combine(output, "inv-1.pdf")));
        Assert.Equal(1, PageCount(Path.Combine(output, "inv-2.pdf")));
        // A successful split deletes the index file.
        Assert.False(File.Exists(index_path));
    }

    [Fact]
    public async Task Two_invoices_named_alike_write_no_file_and_keep_the_index()
    {
        // Both entries name the file inv-1 but carry different ABN and invoice numbers, so two
        // invoices would share one output name.
        var (result, output, index_path) = await Split(2, Page("inv-1", "111", "A1", 1), Page("inv-1", "222", "B7", 2));

        // The host call still returns a value, but the action reports Error, writes no file and
        // leaves the index in place.
        Assert.Equal(ActionResult.Error, result.Value!.ActionResult);
        Assert.False(File.Exists(Path.Combine(output, "inv-1.pdf")));
        Assert.True(File.Exists(index_path));
    }
}
