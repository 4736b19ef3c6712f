/*
 * Runs the line items controller against a real SQLite file through a unit of work and an EF Core
 * context, checking grid profiles and their input and output documents from start to finish. The
 * constructor migrates a fresh database for each test. Each step opens its own context, so reads
 * come from the file and not from entities a context already tracks. Results arrive as
 * WebApiResult wrappers, either as the action's value or inside an ObjectResult, and Answer
 * unwraps both. The conflict tests check the error codes for a duplicate name and for an update
 * carrying an outdated row version.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;
using NodaTime;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.AuthorityServer.Contracts.Response;
using PriraTor.AuthorityServer.LineItems;
using PriraTor.AuthorityServer.Persistence.Sqlite.LineItems;

namespace Foundation.Tests.LineItems;

/// <summary>
/// The controller over the SQLite line items store, as the server's SqliteModule joins them, on a
/// database file made for the test.
/// </summary>
public sealed class LineItemsControllerTests : IDisposable
{
    /// <summary>
    /// A new file name for each test instance keeps tests from sharing a database.
    /// </summary>
    private readonly string _path = Path.Combine(Path.GetTempPath(), $"lineitems-{Guid.NewGuid():N}.db");

    public LineItemsControllerTests()
    {
        using var context = NewContext();
        // Migrate creates the schema before any test opens a context.
        context.Database.Migrate();
    }

    public void Dispose()
    {
        // Pooled connections can keep the file open, so the pools are cleared before the file is
        // deleted.
        SqliteConnection.ClearAllPools();
        File.Delete(_path);
    }

    private LineItemsDbContext NewContext() => new LineItemsDbContext(_path, NullLoggerFactory.Instance);

    private LineItemsController NewController(LineItemsDbContext context) =>
        new LineItemsController(new LineItemsUnitOfWork(context, NullLogger<LineItemsUnitOfWork>.Instance), NullLogger<LineItemsController>.Instance);

    /// <summary>
    /// Meta fills every field with fixed values; only Uid differs between records.
    /// </summary>
    private static PrimaryMetaSettings Meta(Guid id) => new PrimaryMetaSettings
    {
        Uid = id.ToString(),
        CreatedBy = "tester",
        ModifiedBy = "tester",
        CreatedTime = Instant.FromUtc(2024, 1, 1, 0, 0),
        ModifiedTime = Instant.FromUtc(2024, 1, 1, 0, 0),
        BuildVersion = 1
    };

    /// <summary>
    /// A successful action may set Value directly; other results carry the wrapper in an
    /// ObjectResult, so the cast branch is taken when Value is null.
    /// </summary>
    private static T Answer<T>(ActionResult<WebApiResult<T>> result) =>
        (result.Value ?? (WebApiResult<T>)((ObjectResult)result.Result!).Value!).result;

    [Fact]
    public async Task A_profile_and_its_documents_are_stored_and_read_back()
    {
        var profile_id = Guid.NewGuid();
        using (var context = NewContext())
        {
            var controller = NewController(context);
            var created = await controller.CreateGridProfile(new GridProfile { Name = "Invoices", Meta = Meta(profile_id) });
            Assert.Equal("Invoices", Answer(created).Name);
            // Documents are created under the profile's id, so the profile must exist first.
            await controller.CreateInputDocument(profile_id, new InputDocument { Name = "in", Meta = Meta(Guid.NewGuid()), CompactedData = "{}" });
            await controller.CreateOutputDocument(profile_id, new OutputDocument { Name = "out", Meta = Meta(Guid.NewGuid()), CompactedData = "[]" });
        }

        using (var context = NewContext())
        {
            var controller = NewController(context);
            var profile = Answer(await controller.GetGridProfile(profile_id));
            Assert.Equal(profile_id.ToString(), profile.Meta.Uid);
            // GetGridProfile returns the profile with its input documents loaded.
            Assert.Equal("{}", Assert.Single(profile.InputDocuments).CompactedData);
            Assert.Equal("out", Assert.Single((await controller.GetOutputDocuments(profile_id)).result).Name);
            // No document was modified after the current moment, so the modified_after filter
            // leaves none.
            Assert.Empty((await controller.GetInputDocuments(profile_id, modified_after: DateTimeOffset.UtcNow)).result);
        }

        using (var context = NewContext())
        {
            var controller = NewController(context);
            var document = Assert.Single((await controller.GetInputDocuments(profile_id)).result);
            document.Name = "renamed";
            // The document's own Guid is parsed from its Meta.Uid text.
            var updated = await controller.UpdateInputDocument(profile_id, Guid.Parse(document.Meta.Uid), document);
            Assert.Equal("renamed", Answer(updated).Name);
        }
    }

    [Fact]
    public async Task A_profile_created_with_its_documents_in_the_body_stores_them()
    {
        var profile_id = Guid.NewGuid();
        using (var context = NewContext())
        {
            // Documents placed in the create body are stored with the profile, without separate
            // create calls.
            await NewController(context).CreateGridProfile(new GridProfile
            {
                Name = "With documents",
                Meta = Meta(profile_id),
                InputDocuments = [new InputDocument { Name = "in", Meta = Meta(Guid.NewGuid()), CompactedData = "{}" }],
                OutputDocuments = [new OutputDocument { Name = "out", Meta = Meta(Guid.NewGuid()), CompactedData = "[]" }]
            });
        }
        using (var context = NewContext())
        {
            var profile = Answer(await NewController(context).GetGridProfile(profile_id));
            Assert.Equal("in", Assert.Single(profile.InputDocuments).Name);
            Assert.Equal("out", Assert.Single(profile.OutputDocuments).Name);
        }
    }

    [Fact]
    public async Task A_second_profile_with_the_same_name_is_a_duplicate_key_conflict()
    {
        using var context = NewContext();
        var controller = NewController(context);
        await controller.CreateGridProfile(new GridProfile { Name = "Same", Meta = Meta(Guid.NewGuid()) });

        using var other_context = NewContext();
        // A second context makes the clash come from the stored data; "same" differs from "Same"
        // only in case and still conflicts.
        var result = await NewController(other_context).CreateGridProfile(new GridProfile { Name = "same", Meta = Meta(Guid.NewGuid()) });

        var conflict = Assert.IsType<ConflictObjectResult>(result.Result);
        Assert.Equal(ErrorCodes.DuplicateKey, ((WebApiResult<GridProfile>)conflict.Value!).ErrorCode);
    }

    [Fact]
    public async Task Unknown_profiles_and_documents_answer_not_found()
    {
        using var context = NewContext();
        var controller = NewController(context);

        Assert.IsType<NotFoundObjectResult>((await controller.GetGridProfile(Guid.NewGuid())).Result);
        // Creating a document under an unknown profile answers not found and does not create the
        // profile.
        Assert.IsType<NotFoundObjectResult>((await controller.CreateInputDocument(Guid.NewGuid(), new InputDocument { Name = "x", Meta = Meta(Guid.NewGuid()) })).Result);
        // Deleting from an unknown profile also answers not found.
        Assert.IsType<NotFoundObjectResult>((await controller.DeleteOutputDocument(Guid.NewGuid(), Guid.NewGuid())).Result);
    }

    [Fact]
    public async Task Deleting_a_profile_removes_it()
    {
        var profile_id = Guid.NewGuid();
        using (var context = NewContext())
        {
            await NewController(context).CreateGridProfile(new GridProfile { Name = "Gone", Meta = Meta(profile_id) });
        }
        using (var context = NewContext())
        {
            var deleted = await NewController(context).DeleteGridProfile(profile_id);
            // A null Result means the action returned its value directly, which is the success
            // path.
            Assert.Null(deleted.Result);
        }
        using (var context = NewContext())
        {
            Assert.Empty((await NewController(context).GetGridProfiles()).result);
        }
    }

    [Fact]
    public async Task An_update_carrying_a_stale_row_version_is_a_concurrent_modification_conflict()
    {
        var profile_id = Guid.NewGuid();
        GridProfile first_read;
        using (var context = NewContext())
        {
            await NewController(context).CreateGridProfile(new GridProfile { Name = "Shared", Meta = Meta(profile_id) });
            // first_read keeps the row version from this read.
            first_read = Answer(await NewController(context).GetGridProfile(profile_id));
        }
        using (var context = NewContext())
        {
            first_read.Name = "First change";
            // The first update carries the current version, so it succeeds and moves the stored
            // version on.
            var updated = await NewController(context).UpdateGridProfile(profile_id, first_read);
            Assert.Null(updated.Result);
        }
        using (var context = NewContext())
        {
            first_read.Name = "Stale change";
            // first_read still holds the old version, so this update is refused.
            var result = await NewController(context).UpdateGridProfile(profile_id, first_read);

            var conflict = Assert.IsType<ConflictObjectResult>(result.Result);
            var answer = (WebApiResult<GridProfile>)conflict.Value!;
            Assert.Equal(ErrorCodes.ConcurrentModification, answer.ErrorCode);
            // The conflict answer carries the stored profile, here with the first change, so the
            // caller can see the current data.
            Assert.Equal("First change", answer.result.Name);
        }
    }
}
