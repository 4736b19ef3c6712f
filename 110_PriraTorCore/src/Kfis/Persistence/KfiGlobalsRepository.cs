/*
 * Persists KFI global variables in the SQLite application database through Entity Framework Core,
 * converting between the KfiGlobal record and its stored DTO. A write is an upsert keyed by Id,
 * followed at once by a save. Timestamps are stored as UTC DateTime values and read back with a
 * zero offset, so the instant of Modified survives but its original offset does not.
 */
using PriraTor.Persistence.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.Core.Kfis.Persistence;

internal class KfiGlobalsRepository : IKfiGlobalsRepository
{
    private readonly SqliteApplicationDbContext _dbContext;

    public KfiGlobalsRepository(SqliteApplicationDbContext db_context)
    {
        _dbContext = db_context;
    }

    public async Task AddOrUpdateAsync(KfiGlobal global_variable)
    {
        // Negative ids are rejected before any database access; an id of zero is accepted.
        if (global_variable.Id < 0)
        {
            throw new InvalidOperationException("Id is required");
        }

        KfiGlobalDto global_variable_dto = ToDto(global_variable);

        KfiGlobalDto? existing_global =
            await _dbContext.KfiGlobals.FindAsync(global_variable.Id);

        if (existing_global == null)
        {
            await _dbContext.KfiGlobals.AddAsync(global_variable_dto)
                .ConfigureAwait(false);
        }
        else
        {
            // The existing row is tracked by the context, so copying the DTO's values onto it
            // marks the changed properties for the save below.
            _dbContext.Entry(existing_global).CurrentValues.SetValues(global_variable_dto);
        }

        await _dbContext.SaveChangesAsync().ConfigureAwait(false);
    }

    public async Task<KfiGlobal?> FindByIdAsync(int id)
    {
        KfiGlobalDto? global_variable_dto =
            await _dbContext.KfiGlobals.AsQueryable()
        .Where(item => item.Id == id)
        .FirstOrDefaultAsync()
        .ConfigureAwait(false);

        return global_variable_dto == null
            ? null
            : ToModel(global_variable_dto);
    }

    private KfiGlobalDto ToDto(KfiGlobal global_variable)
    {
        return new KfiGlobalDto
        {
            Id = global_variable.Id,
            Value = global_variable.Value,
            Modified = global_variable.Modified.UtcDateTime
        };
    }

    private KfiGlobal ToModel(KfiGlobalDto global_variable_dto)
    {
        return new KfiGlobal(global_variable_dto.Id,
            global_variable_dto.Value,
            new DateTimeOffset(global_variable_dto.Modified, TimeSpan.Zero));
    }
}
