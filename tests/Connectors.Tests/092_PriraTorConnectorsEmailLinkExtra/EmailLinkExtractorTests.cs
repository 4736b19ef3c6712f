/*
 * Tests the email link extractor in two ways, both on small HTML emails that Email builds in
 * memory. EmailExtractorService.GetUrl is called directly. The ExtractPDF output action runs
 * through the connector loaded from its manifest. One connector is made per test instance and is
 * disposed together with the temp folder.
 */
using System.Text;
using Connectors.Tests.Shared;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.EmailLinkExtractor;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace Connectors.Tests.EmailLinkExtractor;

/// <summary>
/// The email link extractor, loaded through its manifest. Its download goes to the invoice services'
/// own hosts, which no setting moves, so the tests stop before it: the link lookup and the refusals.
/// </summary>
public sealed class EmailLinkExtractorTests : IDisposable
{
    private const string Link = "https://squareup.com/invoices/attachments/download/pdf/invoice?token=ab-1.cd_2.ef3";

    private readonly string _folder = Directory.CreateTempSubdirectory("emaillink").FullName;
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.EmailLinkExtractor.Client.Connector), "EmailLinkExtractor");

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Builds a single-part MIME message with CRLF line ends and the blank line that separates
    /// headers from the HTML body. The returned stream starts at position 0, ready for GetUrl to
    /// read.
    /// </summary>
    private static MemoryStream Email(string html_body) => new(Encoding.UTF8.GetBytes(
        "From: billing@example.com\r\nTo: ap@example.com\r\nSubject: Invoice 17\r\nMIME-Version: 1.0\r\n" +
        "Content-Type: text/html; charset=utf-8\r\n\r\n" + html_body + "\r\n"));

    [Fact]
    public void Lookup_finds_the_invoice_link_even_when_it_is_still_encoded()
    {
        var service = new EmailExtractorService(NullLogger.Instance);

        // The href holds Link percent-encoded by Uri.EscapeDataString, yet GetUrl returns it
        // decoded and equal to Link. A body with no link yields an empty string, not null.
        Assert.Equal(Link, service.GetUrl(Email($"<a href=\"{Uri.EscapeDataString(Link)}\">Download</a>")));
        Assert.Equal(string.Empty, service.GetUrl(Email("<p>No link here</p>")));
    }

    /// <summary>
    /// The first case has a proper link but a .msg name, so it is not taken as an email. The second
    /// is a .eml file whose body has no link.
    /// </summary>
    [Theory]
    [InlineData("invoice.msg", "<a href=\"" + Link + "\">Download</a>")]
    [InlineData("invoice.eml", "<p>No link here</p>")]
    public void Output_refuses_a_file_that_is_no_email_or_has_no_known_link_and_writes_nothing(string name, string body)
    {
        var context = new ApplicationContext();
        var output = _connector.Action<IJobOutputDocument>("ExtractPDF");
        var settings = Settings.Of(output.SettingDefinitions, context, ("Folder", Path.Combine(_folder, "out")));
        var document = Path.Combine(_folder, name);
        File.WriteAllBytes(document, Email(body).ToArray());

        // Connection settings are all defaults; only the output Folder is set, to a sub folder
        // that does not yet exist.
        var result = output.OutputDocument(context, Settings.Of(_connector.Instance.SettingDefinitions, context), settings, document, new DocumentReferences(), NullDocumentInfo.Instance);

        Assert.Equal(ActionResult.Error, result);
        // Passes when the output folder was never created or was created but left empty.
        Assert.False(Directory.Exists(Path.Combine(_folder, "out")) && Directory.EnumerateFiles(Path.Combine(_folder, "out")).Any());
    }
}
