/*
 * Implements a unit of work whose commit and rollback do nothing.
 */
namespace PriraTor.WebApps.Forms.Throughput;
public class NoOpUnitOfWork: IUnitOfWork
{
    public Task Commit() => Task.CompletedTask;
    public Task Rollback() => Task.CompletedTask;
}
