/*
 * Maps minimal-API routes under /api for reading and saving projects and their jobs, listing
 * connection profiles, exporting and importing projects as JSON, and starting a project's run.
 * Reads go through the repositories or AppDbContext and are shaped by AutoMapper; updates load
 * tracked entities with their child collections, swap those children for new rows, and commit with
 * one SaveChangesAsync. The success notice is sent only after the save completes, so a failed save
 * reaches no hub client. The guid route constraints mean a segment that is not a GUID matches no
 * route.
 */
using System.Text;
using AutoMapper;
using Microsoft.AspNetCore.SignalR;
using Microsoft.EntityFrameworkCore;
using PriraTor.RestSync.Api.Models;
using PriraTor.RestSync.Domain.Entities;
using PriraTor.RestSync.Domain.Repositories;
using PriraTor.RestSync.ImportExport;
using PriraTor.RestSync.Persistence.SqlServer;
using PriraTor.RestSync.SignalR;

namespace PriraTor.RestSync.Api;

/// <summary>
/// The REST API that 010's pages call (api/projects, api/projects/{id}/jobs, api/connection-profiles),
/// with 008's import and export and the run of a project's jobs. Each change is told to the hub's clients.
/// </summary>
public static class ApiEndpoints
{
    public static void MapRestSyncApi(this IEndpointRouteBuilder app)
    {
        var api = app.MapGroup("/api");

        // Returns the projects as ProjectReferenceModel items; with no projects the response is an
        // empty JSON array.
        api.MapGet("/projects", async (IProjectRepository projects, IMapper mapper) =>
            mapper.Map<List<ProjectReferenceModel>>(await projects.GetAllAsync()));

        api.MapGet("/projects/{id:guid}", async (Guid id, IProjectRepository projects, IMapper mapper) =>
        {
            var project = await projects.GetByIdAsync(id);
            return project == null ? Results.NotFound() : Results.Ok(mapper.Map<ProjectModel>(project));
        });

        // Creates a project from the body; the notice and the response use the entity that
        // AddAsync returns, not the posted model.
        api.MapPost("/projects", async (ProjectModel model, IProjectRepository projects, IMapper mapper, IHubContext<NotificationHub> hub) =>
        {
            var project = await projects.AddAsync(ApiModelToEntity.NewProject(model));
            await NotificationHub.SendAsync(hub, Severity.Success, $"Project '{project.Name}' added");
            return Results.Ok(mapper.Map<ProjectModel>(project));
        });

        // Updates a project in place through a POST to its id. Authentication and RequestHeaders
        // are included so that the existing rows are loaded and can be removed below.
        api.MapPost("/projects/{id:guid}", async (Guid id, ProjectModel model, AppDbContext db, IHubContext<NotificationHub> hub) =>
        {
            var project = await db.Projects
                .Include(p => p.Authentication)
                .Include(p => p.RequestHeaders)
                .FirstOrDefaultAsync(p => p.Id == id);
            if (project == null)
                return Results.NotFound();

            // Children are replaced, not merged: the old authentication row and every old header
            // are deleted, and new ones built from the model are added under the same project id,
            // all committed by the single SaveChangesAsync.
            ApiModelToEntity.ApplyProject(project, model);
            db.Remove(project.Authentication);
            db.Add(ApiModelToEntity.NewAuthentication(model.Authentication, id));
            db.RemoveRange(project.RequestHeaders);
            db.AddRange(ApiModelToEntity.NewProjectHeaders(id, model.RequestHeaders));
            await db.SaveChangesAsync();
            await NotificationHub.SendAsync(hub, Severity.Success, $"Project '{project.Name}' saved");
            return Results.Ok();
        });

        // Run Jobs: the run goes on in the background and reports on the hub.
        api.MapPost("/projects/{id:guid}/run", async (Guid id, IProjectRepository projects, IServiceScopeFactory scopes) =>
        {
            // Only the project is looked up here; 202 is returned as soon as RunInBackground hands
            // the work off, so the response says nothing about how the run ends.
            var project = await projects.GetByIdAsync(id);
            if (project == null)
                return Results.NotFound();

            ScheduledRuns.RunInBackground(scopes, project);
            return Results.Accepted();
        });

        api.MapGet("/projects/{project_id:guid}/jobs/{job_id:guid}", async (Guid project_id, Guid job_id, AppDbContext db, IMapper mapper) =>
        {
            // QueryJob filters on both ids, so a job that exists under another project gives 404;
            // AsNoTracking suits this read-only path.
            var job = await QueryJob(db, project_id, job_id).AsNoTracking().FirstOrDefaultAsync();
            return job == null ? Results.NotFound() : Results.Ok(mapper.Map<JobModel>(job));
        });

        api.MapPost("/projects/{project_id:guid}/jobs", async (Guid project_id, JobModel model, AppDbContext db, IMapper mapper, IHubContext<NotificationHub> hub) =>
        {
            // Checks that the route's project exists, so an unknown id gives 404 before anything
            // is saved.
            if (!await db.Projects.AnyAsync(p => p.Id == project_id))
                return Results.NotFound();

            var job = ApiModelToEntity.NewJob(project_id, model);
            db.Add(job);
            await db.SaveChangesAsync();
            await NotificationHub.SendAsync(hub, Severity.Success, $"Job '{job.Name}' added");
            return Results.Ok(mapper.Map<JobModel>(job));
        });

        api.MapPost("/projects/{project_id:guid}/jobs/{job_id:guid}", async (Guid project_id, Guid job_id, JobModel model, AppDbContext db, IHubContext<NotificationHub> hub) =>
        {
            var job = await QueryJob(db, project_id, job_id).FirstOrDefaultAsync();
            if (job == null)
                return Results.NotFound();

            ApiModelToEntity.ApplyJob(job, model);
            // The old children are marked for deletion while job still holds them;
            // ReplaceJobChildren runs only after that, and the AddRange calls then mark whatever
            // collections job holds as new rows.
            db.RemoveRange(job.RequestHeaders);
            db.RemoveRange(job.QueryParameters);
            db.RemoveRange(job.ItemPropertyColumnMappings);
            ApiModelToEntity.ReplaceJobChildren(job, model);
            db.AddRange(job.RequestHeaders);
            db.AddRange(job.QueryParameters);
            db.AddRange(job.ItemPropertyColumnMappings);
            await db.SaveChangesAsync();
            await NotificationHub.SendAsync(hub, Severity.Success, $"Job '{job.Name}' saved");
            return Results.Ok();
        });

        api.MapGet("/connection-profiles", async (IConnectionProfileRepository profiles, IMapper mapper) =>
            mapper.Map<List<ConnectionProfileReferenceModel>>(await profiles.GetAllAsync()));

        // The whole export is built as one string, encoded as UTF-8 and sent as a download named
        // restsync-projects.json.
        api.MapGet("/export", async (IImportExportService import_export) =>
            Results.File(Encoding.UTF8.GetBytes(await import_export.ExportToJson()), "application/json", "restsync-projects.json"));

        api.MapPost("/import", async (HttpRequest request, IImportExportService import_export, IHubContext<NotificationHub> hub) =>
        {
            // The body is read as raw UTF-8 text and handed over whole, without model binding; if
            // ImportFromJson throws, no notice is sent.
            using var reader = new StreamReader(request.Body, Encoding.UTF8);
            await import_export.ImportFromJson(await reader.ReadToEndAsync());
            await NotificationHub.SendAsync(hub, Severity.Success, "Projects imported");
            return Results.Ok();
        });
    }

    /// <summary>
    /// Returns the query unexecuted, so each caller chooses tracking and runs FirstOrDefaultAsync;
    /// the three Includes load the child collections that the job update replaces.
    /// </summary>
    private static IQueryable<Job> QueryJob(AppDbContext db, Guid project_id, Guid job_id)
    {
        return db.Set<Job>()
            .Include(j => j.RequestHeaders)
            .Include(j => j.QueryParameters)
            .Include(j => j.ItemPropertyColumnMappings)
            .Where(j => j.Id == job_id && j.ProjectId == project_id);
    }
}
