using PriraTor.Data.CsvDb;

namespace PriraTor.Desktop.Kfis.UI;

/// <summary>
/// The named form the job buttons load the KFI lookups in: overWrite refreshes the tables even when cached.
/// </summary>
internal static class LookupsLoadOverwriteForm
{
    public static bool Load(this CsvDatabase lookups, bool overWrite) => lookups.Load(force_refresh: overWrite);
}

/// <summary>
/// The named form the lookups editor loads the KFI lookups in: configure_transient refreshes the tables even when
/// cached (a transient set-up is read afresh).
/// </summary>
internal static class LookupsLoadTransientForm
{
    public static bool Load(this CsvDatabase lookups, bool configure_transient) => lookups.Load(force_refresh: configure_transient);
}
