/*
 * Stores and loads Project rows through an Entity Framework Core context, saving each add, delete
 * and update at once. Every read uses one untracked query that also loads authentication, request
 * headers, schedules and jobs with their children. Callers must attach results via SetEntityState,
 * the tracking flag of GetByIdAsync, or UpdateAsync.
 */
using PriraTor.RestSync.Domain.Entities;
using PriraTor.RestSync.Domain.Repositories;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.RestSync.Persistence.SqlServer.Repositories;
public class ProjectRepository(AppDbContext db_context) : IProjectRepository
{
    private readonly AppDbContext _dbContext = db_context;
    /// <summary>
    /// Sets the state of any entity, such as a child object, on the shared context before a later
    /// save.
    /// </summary>
    public void SetEntityState(object entity, EntityState state)
    {
        _dbContext.Entry(entity).State = state;
    }
   
    public async Task<Project> AddAsync(Project project)
    {
        _dbContext.Projects.Add(project);
        await _dbContext.SaveChangesAsync();
        return project;
    }

    public async Task DeleteAsync(Project project)
    {
        _dbContext.Projects.Remove(project);
        await _dbContext.SaveChangesAsync();
    }

    public async Task<IReadOnlyList<Project>> GetAllAsync()
    {
        return await QueryProjectsAsNoTracking().ToListAsync();
    }

    public async Task<IReadOnlyList<Project>> GetAllIncludingChildObjectsAsync()
    {
        return await QueryProjectsAsNoTracking().ToListAsync();
    }

    public async Task<Project?> GetByIdAsync(Guid id, bool track_changes = false)
    {
        var project = await QueryProjectsAsNoTracking().FirstOrDefaultAsync(i => i.Id == id);
        // Attaching the loaded project as Unchanged makes the context track it, so only properties
        // changed afterwards are written on the next save.
        if (track_changes && project != null)
        {
            _dbContext.Entry(project).State = EntityState.Unchanged;
        }
        return project;
    }

    public async Task<Project?> GetByNameAsync(String name)
    {
        return await QueryProjectsAsNoTracking().FirstOrDefaultAsync(i => i.Name == name);
    }

    public async Task UpdateAsync(Project project)
    {
        // Marking Modified attaches an untracked project and writes all of its scalar columns, not
        // just the changed ones.
        _dbContext.Entry(project).State = EntityState.Modified;
        await _dbContext.SaveChangesAsync();
    }

    private IQueryable<Project> QueryProjectsAsNoTracking()
    {
        // Jobs is included three times because each ThenInclude loads a different collection under
        // each job.
        return _dbContext.Projects.AsNoTracking()
                    .Include(entity => entity.Authentication)
                    .Include(entity => entity.RequestHeaders)
                    .Include(entity => entity.Jobs)
                        .ThenInclude(job => job.QueryParameters)
                    .Include(entity => entity.Jobs)
                        .ThenInclude(job => job.RequestHeaders)
                    .Include(entity => entity.Jobs)
                        .ThenInclude(job => job.ItemPropertyColumnMappings)
                    .Include(entity => entity.Schedules);
    }
}
