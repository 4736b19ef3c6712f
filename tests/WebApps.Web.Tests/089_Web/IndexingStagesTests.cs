using Autofac;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

namespace WebApps.Web.Tests;

/// <summary>
/// The host's stage executors as a job's scope finds them: the processing factory hands out, for the delete, SMTP,
/// SQL query and duplicate-item stages, their own executors with all they take from the host (not the no-op one it
/// falls back to), and the pre-processing duplicate-item stage has its executor.
/// </summary>
[Collection("Web app")]
public class IndexingStagesTests(WebApp app)
{
    [Fact]
    public async Task A_jobs_scope_resolves_the_delete_smtp_sql_query_and_duplicate_item_executors()
    {
        using var scope = app.Host.Services.GetRequiredService<ILifetimeScope>().BeginLifetimeScope();
        var factory = scope.Resolve<IExecutorFactory>();

        Assert.IsType<DeleteProcessorStageV2Executor>(await factory.For(new DeleteStage()));
        Assert.IsType<SmtpProcessorStageV2Executor>(await factory.For(new SmtpProcessorStage()));
        Assert.IsType<SqlQueryProcessorStageV2Executor>(await factory.For(new PriraTor.WebApps.Administration.Pages.Indexing.Processing.SqlQueryStage()));
        Assert.IsType<DuplicateItemProcessorStageV2Executor>(await factory.For(new DuplicateItemProcessorStage()));
        Assert.IsType<DuplicateItemPreProcessingStageExecutor>(scope.Resolve<IPreProcessorStageExecutor<DuplicateItemStage>>());
    }
}
