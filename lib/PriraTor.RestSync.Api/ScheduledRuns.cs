using PriraTor.RestSync.Domain.Entities;
using PriraTor.RestSync.Domain.Repositories;
using PriraTor.RestSync.Domain.Services;

namespace PriraTor.RestSync.Api;

/// <summary>
/// Runs every enabled project at the hour and minute (the machine's local time) of each of its
/// enabled daily schedules.
/// </summary>
public class ScheduledRuns(IServiceScopeFactory scopes) : BackgroundService
{
    protected override async Task ExecuteAsync(CancellationToken stopping_token)
    {
        var next = DateTime.Now;
        while (true)
        {
            next = next.AddTicks(TimeSpan.TicksPerMinute - next.Ticks % TimeSpan.TicksPerMinute);
            var wait = next - DateTime.Now;
            await Task.Delay(wait > TimeSpan.Zero ? wait : TimeSpan.Zero, stopping_token);
            using var scope = scopes.CreateScope();
            foreach (var project in await scope.ServiceProvider.GetRequiredService<IProjectRepository>().GetAllIncludingChildObjectsAsync())
            {
                if (project.Enabled && project.Schedules.Any(s => s.Enabled && s.StartAtHour == next.Hour && s.StartAtMinute == next.Minute))
                    RunInBackground(scopes, project);
            }
        }
    }

    /// <summary>
    /// The run gets its own scope (its own database context), as it outlives the request or tick.
    /// </summary>
    public static void RunInBackground(IServiceScopeFactory scopes, Project project)
    {
        _ = Task.Run(async () =>
        {
            using var scope = scopes.CreateScope();
            await scope.ServiceProvider.GetRequiredService<ProjectRunner>().RunAsync(project);
        });
    }
}
