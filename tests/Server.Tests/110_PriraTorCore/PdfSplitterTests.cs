using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Core.Pdf;

namespace Server.Tests.PriraTorCore;

/// <summary>
/// The -SplitPdf tool writes each source PDF to the output folder: one under the size limit is copied
/// there whole.
/// </summary>
public sealed class PdfSplitterTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("pdf-split-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public void A_pdf_under_the_limit_is_copied_into_an_output_folder_that_does_not_exist_yet()
    {
        var source = Path.Combine(_root, "letter.pdf");
        File.WriteAllText(source, "%PDF-1.4");
        var output = Path.Combine(_root, "out");

        Assert.True(PdfSplitter.SplitPdfsBasedOnSize(source, output, 1_000_000, "Normal", false, false, false, false, false, NullLogger.Instance));
        Assert.Equal("%PDF-1.4", File.ReadAllText(Path.Combine(output, "letter.pdf")));
    }
}
