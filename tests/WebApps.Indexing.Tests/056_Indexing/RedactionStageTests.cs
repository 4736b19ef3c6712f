/*
 * Runs the redaction executor directly on a PDF built in memory and extracts the text afterwards
 * with PdfPig. The test checks that words under a field's bounding regions are gone from the
 * stored subject and that other words remain. Each test serialises the regions as JSON into a
 * metadata item's boundingRegions attribute and passes that item in the executor context, where
 * the stage's source names it by FieldId. `TestPdf` writes a minimal PDF by hand, with a correct
 * cross-reference table. `NoProfiles` answers a single-user profile lookup with null and throws on
 * every other call.
 */
using System.Drawing;
using System.Security.Claims;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Indexing.Redaction.Mask;
using PriraTor.WebApps.Administration.Pages.Indexing.Redaction.Source;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The redaction processing stage on a PDF made for the test: a field's bounding region (in inches, from the top
/// left, as the OCR stages store it) is masked with a black box that is stamped into the page, so the text under it
/// is gone from the stored subject and the text elsewhere stays.
/// </summary>
public class RedactionStageTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task The_text_under_a_fields_region_is_taken_out_of_the_subject()
    {
        // The 700pt and 400pt baselines are far apart: 400pt sits 392pt, about 5.4 inches, below
        // the top, well outside the masked band.
        var file = await _store.StoreFile("letter.pdf", TestPdf.WithLines(("SECRET", 700), ("PUBLIC", 400)));
        // SECRET's baseline is 700pt up a 792pt page, so 1.0 to 1.4 inches down from the top holds it.
        var region = JsonConvert.SerializeObject(new[]
        {
            new { PageNumber = 1, BoundingPolygon = new[] { new PointF(0.9f, 1.0f), new PointF(3f, 1.0f), new PointF(3f, 1.4f), new PointF(0.9f, 1.4f) } }
        });
        // The value matches the text, but only the regions say where the mask goes: a page number
        // and four corners in inches, running clockwise from the top left.
        var account = new SingleMetadataItem("Account", "SECRET").AddAttribute("boundingRegions", region);
        // Destination is "subject", and the assertions read the file's subject back, so the masked
        // result must land there for SECRET to disappear.
        var stage = new RedactionProcessorStage
        {
            Id = Guid.NewGuid(), Name = "Redact", Alias = "redact", Destination = "subject",
            Source = new RedactionSourceConfigurationSingleField { FieldId = "Account" },
            Mask = new RedactionMaskConfigurationBlackBox { StampRedaction = true }
        };

        ProcessorStageV2Result result;
        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            // The executor is built by hand from `NoProfiles`, an `ActionLocator` over fresh
            // settings, and the scope's file repository and settings model.
            var executor = new RedactionProcessorStageV2Executor(new NoProfiles(), new ActionLocator(new LegacyPageManagementService(new SettingsModel())),
                services.GetRequiredService<IFileStorageRepository>(), services.GetRequiredService<SettingsModel>(), NullLogger<RedactionProcessorStageV2Executor>.Instance);
            // `NoProfiles` returns null for this user id. The frontends and stages collections are
            // empty but not null.
            result = await executor.Execute(stage, new ProcessorStageV2Context
            {
                FileId = file, UserId = "alice", Metadata = new MetadataCollection { account },
                Frontends = new MetadataCollection(), Stages = new MetadataCollection()
            }, CancellationToken.None);
        }

        // Status is checked first, so a failed stage shows up as a failure rather than as text
        // left in place.
        Assert.Equal(ResultStatus.Ok, result.Status);
        using var after = _store.Services.CreateScope();
        // A new scope reads the file back, so the check sees what the executor stored.
        using var subject = after.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file).Subject.Open();
        var text = TestPdf.Text(subject);
        Assert.DoesNotContain("SECRET", text);
        Assert.Contains("PUBLIC", text);
    }

    [Fact]
    public async Task Every_region_of_a_field_that_spans_two_lines_is_taken_out()
    {
        // Three lines: the 700pt and 500pt lines are masked, and the 400pt line is the control
        // that must survive.
        var file = await _store.StoreFile("letter.pdf", TestPdf.WithLines(("SECRET", 700), ("HIDDEN", 500), ("PUBLIC", 400)));
        // SECRET is 1.0 to 1.4 inches down the page and HIDDEN (baseline 500pt) 3.8 to 4.2.
        var region = JsonConvert.SerializeObject(new[]
        {
            new { PageNumber = 1, BoundingPolygon = new[] { new PointF(0.9f, 1.0f), new PointF(3f, 1.0f), new PointF(3f, 1.4f), new PointF(0.9f, 1.4f) } },
            new { PageNumber = 1, BoundingPolygon = new[] { new PointF(0.9f, 3.8f), new PointF(3f, 3.8f), new PointF(3f, 4.2f), new PointF(0.9f, 4.2f) } }
        });
        // One field whose value spans two lines carries two regions, so both must be masked and
        // not only the first.
        var account = new SingleMetadataItem("Account", "SECRET HIDDEN").AddAttribute("boundingRegions", region);
        var stage = new RedactionProcessorStage
        {
            Id = Guid.NewGuid(), Name = "Redact", Alias = "redact", Destination = "subject",
            Source = new RedactionSourceConfigurationSingleField { FieldId = "Account" },
            Mask = new RedactionMaskConfigurationBlackBox { StampRedaction = true }
        };

        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            var executor = new RedactionProcessorStageV2Executor(new NoProfiles(), new ActionLocator(new LegacyPageManagementService(new SettingsModel())),
                services.GetRequiredService<IFileStorageRepository>(), services.GetRequiredService<SettingsModel>(), NullLogger<RedactionProcessorStageV2Executor>.Instance);
            // The result status is not asserted here; this test rests on the extracted text alone.
            await executor.Execute(stage, new ProcessorStageV2Context
            {
                FileId = file, UserId = "alice", Metadata = new MetadataCollection { account },
                Frontends = new MetadataCollection(), Stages = new MetadataCollection()
            }, CancellationToken.None);
        }

        using var after = _store.Services.CreateScope();
        using var subject = after.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file).Subject.Open();
        var text = TestPdf.Text(subject);
        Assert.DoesNotContain("SECRET", text);
        Assert.DoesNotContain("HIDDEN", text);
        Assert.Contains("PUBLIC", text);
    }
}

/// <summary>PDFs made for the tests, and their text as a reader finds it.</summary>
internal static class TestPdf
{
    /// <summary>A one-page US letter PDF with each text in Helvetica at 72pt from the left and its baseline at y (pt, from the bottom).</summary>
    public static byte[] WithLines(params (string Text, int Y)[] lines)
    {
        // Each line becomes its own text object: font F1 at 24pt, moved to (72, Y) and shown. For
        // example, ("SECRET", 700) gives "BT /F1 24 Tf 72 700 Td (SECRET) Tj ET". Text goes in
        // unescaped, so callers must keep parentheses and backslashes out of it.
        var content = string.Concat(lines.Select(l => $"BT /F1 24 Tf 72 {l.Y} Td ({l.Text}) Tj ET\n"));
        // Objects are numbered 1 to 5 by their position, so the references 2 0 R to 5 0 R depend
        // on this order. Length counts chars, which equals bytes because the file is written as
        // ASCII.
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {content.Length} >>\nstream\n{content}endstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        // Each object's offset is taken before it is appended. Since every char is one ASCII byte,
        // the builder's length is the byte position the xref table needs.
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        // Entry 0 is the free-list head every xref table starts with, hence a count and Size of
        // objects.Length + 1, which is 6.
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets)
            pdf.Append($"{offset:D10} 00000 n \n");
        // startxref gives the byte where the xref keyword begins, recorded just before it was
        // written.
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    /// <summary>
    /// Copies the stream into memory so PdfPig can open it from a byte array, then joins the pages'
    /// text with newlines.
    /// </summary>
    public static string Text(Stream pdf)
    {
        using var copy = new MemoryStream();
        pdf.CopyTo(copy);
        using var document = UglyToad.PdfPig.PdfDocument.Open(copy.ToArray());
        return string.Join("\n", document.GetPages().Select(p => p.Text));
    }
}

/// <summary>A profile store that knows no user: the stages' placeholders then have no "user" member.</summary>
internal sealed class NoProfiles : IProfileService
{
    /// <summary>
    /// The only member that answers: any identity gets a completed task holding null, so callers
    /// see an unknown user rather than an error. Every other member throws NotSupportedException,
    /// so any other use of the profile store fails the test.
    /// </summary>
    public Task<IProfile>? GetSummary(string identityId) => Task.FromResult<IProfile>(null);
    public Task<IProfile[]> GetSummary(params string[] identityId) => throw new NotSupportedException();
    public Task<IProfile?> GetSummaryFromEmail(string email) => throw new NotSupportedException();
    public Task<IProfile[]> GetSummaryFromEmail(List<string> emails) => throw new NotSupportedException();
    public Task<IProfile> CreateOrUpdate(ClaimsPrincipal principal) => throw new NotSupportedException();
    public Task<IProfile> CreateLocalUserProfile(string userId, string email, string displayName) => throw new NotSupportedException();
    public Task<IProfile> SetManager(string identityId, string? manager) => throw new NotSupportedException();
    public Task<IProfile> SetHomepage(string identityId, string? homepage) => throw new NotSupportedException();
    public Task<IProfile> SetDigestTime(string identityId, string digestTime) => throw new NotSupportedException();
    public Task<IProfile> SetIntrayDayTime(string identityId, string intrayTime, string? intrayDays) => throw new NotSupportedException();
    public Task<IProfile[]> GetAllProfiles() => throw new NotSupportedException();
    public Task DeleteProfile(Guid profileId) => throw new NotSupportedException();
    public Task<IProfile[]> QueryUsers(IProfileSearch filter) => throw new NotSupportedException();
}
