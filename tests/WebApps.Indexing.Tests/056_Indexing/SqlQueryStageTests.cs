using System.Net;
using System.Net.Sockets;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The SQL query stage as the scheduler calls an executor (the untyped entry), built with the job's logger:
/// its stored query's placeholder is bound as a parameter with the key field's value, and the query goes to
/// the stored data source. That source is SQL Server, the only kind the stage opens, which doesn't run here:
/// the one named (127.0.0.1, a port nothing listens on) refuses, and the stage fails.
/// </summary>
public class SqlQueryStageTests
{
    [Fact]
    public async Task A_sql_query_stage_binds_its_placeholders_as_parameters_and_queries_the_stored_source()
    {
        using var pipeline = new ActionPipeline();
        var queue = await pipeline.Queue("Invoices");
        var (item, file) = await pipeline.Enqueue(queue, "invoice.pdf", new byte[] { 1 });
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var encryption = new LegacyEncryptionHelper(new System.IO.Abstractions.FileSystem(), Path.Combine(pipeline.Store.Folder, "encryption.key"));
        var source = new ConnectionDataSource { Id = Guid.NewGuid(), Name = "Finance", Type = "sql",
            ConnectionString = encryption.Encrypt($"Server=tcp:127.0.0.1,{port};Database=Finance;User Id=reader;Password=x;Connect Timeout=2;Encrypt=false") };
        var query = new ConnectionDataQuery { Id = Guid.NewGuid(), Name = "Total", Type = "sql",
            Query = "select Total from Invoices where Number = {{ fields[\"InvoiceNumber\"] }}" };
        pipeline.Settings.Cached.ConnectionDataSources.Add(source);
        pipeline.Settings.Cached.ConnectionDataQueries.Add(query);
        var log = new Lines();
        using var scope = pipeline.Store.Services.CreateScope();
        IStageExecutor executor = new SqlQueryProcessorStageV2Executor(pipeline.Settings, encryption, pipeline.Profiles, new ActionLocator(pipeline.Pages),
            new FileStorageService(scope.ServiceProvider.GetRequiredService<IFileStorageRepository>()), pipeline.ReadContext(), new ServicePageLocator(pipeline.Pages), log);
        var context = new ProcessorStageV2Context
        {
            ItemId = item, FileId = file, UserId = "alice", PageId = "idx", ActionId = pipeline.Action.Id, QueueId = queue,
            Metadata = new MetadataCollection(new List<IMetaDataItem> { new SingleMetadataItem("InvoiceNumber", "INV-7") }),
            Frontends = MetadataCollection.Empty, Stages = MetadataCollection.Empty
        };

        await Assert.ThrowsAsync<SqlException>(() =>
            executor.Execute(new SqlQueryStage { Id = Guid.NewGuid(), Name = "Total", Alias = "total", DataSourceId = source.Id, DataQueryId = query.Id }, context, CancellationToken.None));

        Assert.Contains(log.Written, l => l.StartsWith("Adding parameter ") && l.EndsWith(" with value INV-7"));
        Assert.Contains("Original query to run: " + query.Query, log.Written);
    }

    /// <summary>The job's log: the lines the stage writes.</summary>
    private sealed class Lines : ILogger<SqlQueryProcessorStageV2Executor>
    {
        public List<string> Written { get; } = new();
        public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter) =>
            Written.Add(formatter(state, exception));
    }
}
