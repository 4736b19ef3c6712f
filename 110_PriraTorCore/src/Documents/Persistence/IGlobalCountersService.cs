/*
 * Wraps three counters, batch, daily document and document, behind the same four operations each:
 * create if missing with a start value, preview the next identifier, get the next identifier, and
 * reset, where reset defaults to 1. Identifiers come back as strings, and every preview and get
 * call takes a padding width.
 */
using System.Threading.Tasks;

namespace PriraTor.Core.Documents.Persistence;

public interface IGlobalCountersService
{
    Task CreateBatchCounterIfNotExists(long initial_value);
    Task CreateDailyDocumentCounterIfNotExists(long initial_value);
    Task CreateDocumentCounterIfNotExists(long initial_value);
    Task<string> PreviewNextBatchIdentifier(int padding_width);
    Task<string> PreviewNextDailyDocumentIdentifier(int padding_width);
    Task<string> PreviewNextDocumentIdentifier(int padding_width);
    Task<string> GetNextBatchIdentifier(int padding_width);
    Task<string> GetNextDailyDocumentIdentifier(int padding_width);
    Task<string> GetNextDocumentIdentifier(int padding_width);
    Task ResetBatchIdentifier(long initial_value = 1);
    Task ResetDailyDocumentIdentifier(long initial_value = 1);
    Task ResetDocumentIdentifier(long initial_value = 1);
}
