using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.RestSync.Domain.Repositories;

/// <summary>
/// Storage contract for projects together with their child collections.
/// </summary>
public interface IProjectRepository
{
    Task<IReadOnlyList<Project>> GetAllAsync();

    /// <summary>
    /// Every project with its authentication, headers, jobs (and their children) and schedules.
    /// </summary>
    Task<IReadOnlyList<Project>> GetAllIncludingChildObjectsAsync();

    /// <param name="track_changes">
    /// If true (inverse of EF's read only option), EF will track any entity changes returned.
    /// </param>
    Task<Project> GetByIdAsync(Guid id, bool track_changes = false);

    Task<Project> GetByNameAsync(string name);

    Task<Project> AddAsync(Project project);

    Task UpdateAsync(Project project);

    Task DeleteAsync(Project project);

    /// <summary>
    /// For unit tests.
    /// </summary>
    void SetEntityState(object entity, EntityState state);
}
