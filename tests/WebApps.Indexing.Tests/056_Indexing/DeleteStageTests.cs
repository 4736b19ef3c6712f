using Autofac;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.History;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using ReadStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.Status;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// An action's delete stage, run by the scheduler: its Delete result ends the run (a later stage is not run),
/// the item leaves its queue on the path an indexed item takes, and its file records the deletion.
/// </summary>
public class DeleteStageTests
{
    [Fact]
    public async Task A_delete_stage_ends_the_run_takes_the_item_out_and_records_the_deletion()
    {
        var rename = new RenameItemActionStage { Name = "Rename", Alias = "rename", NewName = "never" };
        using var pipeline = new ActionPipeline(new DeleteActionStage { Name = "Delete", Alias = "delete" }, rename);
        var queue = await pipeline.Queue("Invoices");
        var (item, file) = await pipeline.Enqueue(queue, "invoice.pdf", new byte[] { 1, 2 });

        var run = await pipeline.Run(item, (builder, _) => builder.RegisterType<DeleteProcessorStageV2Executor>().As<IStageExecutor<DeleteStage>>());

        Assert.Equal(PriraTor.WebApps.Indexing.Domain.ProcessorV2.Status.Successful, run.Status);
        var stage = Assert.Single(run.Stages);
        Assert.Equal((PriraTor.WebApps.Indexing.Domain.ProcessorV2.StageStatus.Successful, true), (stage.Status, stage.Indexed));
        using var scope = pipeline.Store.Services.CreateScope();
        var dto = pipeline.ReadContext().Items.AsNoTracking().Single(i => i.Id == item);
        Assert.Equal(ReadStatus.Indexed, dto.Status);
        // Recycling is on by default: the file is marked for deletion, which the recycler carries out.
        Assert.NotNull(scope.ServiceProvider.GetRequiredService<PriraTor.WebApps.FileManagement.Infrastructure.EF.FileStorageContext>().Files.Single(f => f.Id == file).MarkedForDeletion);
        var deleted = ((PriraTor.WebApps.Bundle.IBundle)scope.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file)).History.Single(h => h.Type == typeof(DeletedEvent).FullName);
        Assert.Equal("alice", deleted.User);
    }
}
