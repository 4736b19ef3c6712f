/*
 * Exposes the lookup data as a single CsvDatabase through a read-only property.
 */
using PriraTor.Data.CsvDb;

namespace PriraTor.Core.Data;

public interface ICsvLookupsProvider
{
    CsvDatabase Lookups { get; }
}
