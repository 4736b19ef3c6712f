/*
 * Applies EF Core migrations to the SQL Server file database, then schedules the index job to run
 * once, one minute later, so startup does not wait on index creation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.FileManagement.Database;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using Microsoft.EntityFrameworkCore;
using Quartz;

namespace PriraTor.WebApps.FileManagement;

public class SqlServerFilesBootstrap : IFileDbBootstrap
{
    private readonly FileStorageContext _context;
    private readonly IScheduler _scheduler;

    public SqlServerFilesBootstrap(FileStorageContext context, IScheduler scheduler)
    {
        _context = context;
        _scheduler = scheduler;
    }

    public async Task Bootstrap()
    {
        // The injected context is disposed once migrations finish, so this instance cannot run
        // Bootstrap again.
        using (_context)
        {
            await _context.Database.MigrateAsync();
        }

        await scheduleDeferred();
    }

    private async Task scheduleDeferred(CancellationToken cancellationToken = default)
    {
        var jobDetail = JobBuilder.Create<SqlServerFilesDeferredBootstrap>().Build();
        // With no schedule set, the trigger fires a single time.
        ITrigger trigger = TriggerBuilder.Create().StartAt(DateTimeOffset.UtcNow + TimeSpan.FromMinutes(1)).Build();

        await _scheduler.ScheduleJob(jobDetail, trigger, cancellationToken);
    }
}
