/*
 * Stores named long counters by string id: create once with a start value, read one, take the next
 * number under an option such as daily reset, or reset it to a given value.
 */
using System.Threading.Tasks;
using PriraTor.Persistence.Sqlite;

namespace PriraTor.Core.Documents.Persistence;

public interface IGlobalCountersRepository
{
    Task CreateCounterIfNotExistsAsync(string counter_id, long initial_value);
    Task<GlobalCounterDto> GetCounterAsync(string counter_id);
    Task<long> GetNextNumberAsync(string counter_id, GlobalCounterOptions options);
    Task ResetCounterAsync(string counter_id, long initial_value);
}
