/*
 * Exposes three fixed counters (batch, document and daily document) as zero-padded strings on top
 * of IGlobalCountersRepository. Each method opens its own DI scope and resolves a repository from
 * it, so scoped dependencies such as the database context live only for that call. Preview methods
 * read the stored value and add one without writing, while Get methods advance the counter through
 * the repository. Only the daily document counter is advanced with ResetDaily. Create methods seed
 * a counter only when it is missing; Reset methods overwrite it.
 */
using PriraTor.Persistence.Sqlite;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.Core.Documents.Persistence;

internal sealed class GlobalCountersService(IServiceProvider service_provider) : IGlobalCountersService
{
    /// <summary>
    /// These strings are the primary keys of the counter rows; changing one starts a new counter
    /// and leaves the old row in place.
    /// </summary>
    private const string BATCH_COUNTER_ID = "Batch";

    private const string DOCUMENT_COUNTER_ID = "Document";

    private const string DAILY_DOCUMENT_COUNTER_ID = "DailyDocument";

    private readonly IServiceProvider _serviceProvider = service_provider;

    /// <summary>
    /// Seeding with initial_value means the first Get returns initial_value + 1, because the stored
    /// value counts as already issued.
    /// </summary>
    public async Task CreateBatchCounterIfNotExists(long initial_value)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();
        IGlobalCountersRepository repository = scope.ServiceProvider.GetRequiredService<IGlobalCountersRepository>();
        await repository.CreateCounterIfNotExistsAsync(BATCH_COUNTER_ID, initial_value).ConfigureAwait(false);
    }

    public async Task CreateDailyDocumentCounterIfNotExists(long initial_value)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();
        IGlobalCountersRepository repository = scope.ServiceProvider.GetRequiredService<IGlobalCountersRepository>();
        await repository.CreateCounterIfNotExistsAsync(DAILY_DOCUMENT_COUNTER_ID, initial_value).ConfigureAwait(false);
    }

    public async Task CreateDocumentCounterIfNotExists(long initial_value)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();
        IGlobalCountersRepository repository = scope.ServiceProvider.GetRequiredService<IGlobalCountersRepository>();
        await repository.CreateCounterIfNotExistsAsync(DOCUMENT_COUNTER_ID, initial_value).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns the stored value plus one, or 1 when no row exists (null becomes 0, then 0 + 1).
    /// Example: a stored 41 with width 4 gives "0042". Nothing is written, so repeated previews
    /// return the same string.
    /// </summary>
    public async Task<string> PreviewNextBatchIdentifier(int padding_width)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();
        IGlobalCountersRepository repository = scope.ServiceProvider.GetRequiredService<IGlobalCountersRepository>();
        GlobalCounterDto? counter = await repository.GetCounterAsync(BATCH_COUNTER_ID).ConfigureAwait(false);
        return FormatValue((counter?.CurrentValue ?? 0) + 1, padding_width);
    }

    public async Task<string> GetNextBatchIdentifier(int padding_width)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();
        IGlobalCountersRepository repository = scope.ServiceProvider.GetRequiredService<IGlobalCountersRepository>();
        // Unlike the preview, this writes, so each call consumes a number; a stored long.MaxValue
        // comes back as 1, while the preview would wrap to long.MinValue.
        long next_number = await repository.GetNextNumberAsync(BATCH_COUNTER_ID, GlobalCounterOptions.None).ConfigureAwait(false);
        return FormatValue(next_number, padding_width);
    }

    /// <summary>
    /// With the default of 1, the stored value is 1 and the next GetNextBatchIdentifier returns "2"
    /// before padding.
    /// </summary>
    public async Task ResetBatchIdentifier(long initial_value = 1)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();
        IGlobalCountersRepository repository = scope.ServiceProvider.GetRequiredService<IGlobalCountersRepository>();
        await repository.ResetCounterAsync(BATCH_COUNTER_ID, initial_value).ConfigureAwait(false);
    }

    public async Task<string> PreviewNextDocumentIdentifier(int padding_width)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();
        IGlobalCountersRepository repository = scope.ServiceProvider.GetRequiredService<IGlobalCountersRepository>();
        GlobalCounterDto? counter = await repository.GetCounterAsync(DOCUMENT_COUNTER_ID).ConfigureAwait(false);
        return FormatValue((counter?.CurrentValue ?? 0) + 1, padding_width);
    }

    public async Task<string> GetNextDocumentIdentifier(int padding_width)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();
        IGlobalCountersRepository repository = scope.ServiceProvider.GetRequiredService<IGlobalCountersRepository>();
        long next_number = await repository.GetNextNumberAsync(DOCUMENT_COUNTER_ID, GlobalCounterOptions.None).ConfigureAwait(false);
        return FormatValue(next_number, padding_width);
    }

    public async Task ResetDocumentIdentifier(long initial_value = 1)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();
        IGlobalCountersRepository repository = scope.ServiceProvider.GetRequiredService<IGlobalCountersRepository>();
        await repository.ResetCounterAsync(DOCUMENT_COUNTER_ID, initial_value).ConfigureAwait(false);
    }

    /// <summary>
    /// Ignores the daily reset: after a date change it can still show 42 while
    /// GetNextDailyDocumentIdentifier would return 1.
    /// </summary>
    public async Task<string> PreviewNextDailyDocumentIdentifier(int padding_width)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();
        IGlobalCountersRepository repository = scope.ServiceProvider.GetRequiredService<IGlobalCountersRepository>();
        GlobalCounterDto? counter = await repository.GetCounterAsync(DAILY_DOCUMENT_COUNTER_ID).ConfigureAwait(false);
        return FormatValue((counter?.CurrentValue ?? 0) + 1, padding_width);
    }

    public async Task<string> GetNextDailyDocumentIdentifier(int padding_width)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();
        IGlobalCountersRepository repository = scope.ServiceProvider.GetRequiredService<IGlobalCountersRepository>();
        // ResetDaily makes the repository restart at 1 on the first call of a new calendar day.
        long next_number = await repository.GetNextNumberAsync(DAILY_DOCUMENT_COUNTER_ID, GlobalCounterOptions.ResetDaily).ConfigureAwait(false);
        return FormatValue(next_number, padding_width);
    }

    public async Task ResetDailyDocumentIdentifier(long initial_value = 1)
    {
        using IServiceScope scope = _serviceProvider.CreateScope();
        IGlobalCountersRepository repository = scope.ServiceProvider.GetRequiredService<IGlobalCountersRepository>();
        await repository.ResetCounterAsync(DAILY_DOCUMENT_COUNTER_ID, initial_value).ConfigureAwait(false);
    }
    
    /// <summary>
    /// Builds a custom format of padding_width zeros, which pads but never truncates: 7 with width
    /// 4 gives "0007", and 12345 with width 4 gives "12345". A width of 0 yields an empty format
    /// and no padding, and a negative width makes the string constructor throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static string FormatValue(long value, int padding_width)
    {
        string format = new('0', padding_width);
        return value.ToString(format);
    }
}
