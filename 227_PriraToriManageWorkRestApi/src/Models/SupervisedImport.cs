using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// Upload carrying audited history rows and an import type.
/// </summary>
public class SupervisedImport : UploadDocument
{
    /// <summary>
    /// Optional JSON container for additional history rows that appendSupervisedImports should import into the parent database. This is meant for "supervised" types (indicated by the supervised_import_type keyword), typically when the "import as supervised/audited" option is selected for the import job.
    /// </summary>
    [JsonProperty("supervised_history", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public required IReadOnlyList<SupervisedHistory> SupervisedHistory { get; set; }

    /// <summary>
    /// Internal use only. Type of the supervised import transaction.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    [JsonProperty("supervised_import_type", Required = Required.Always, NullValueHandling = NullValueHandling.Include)]
    public required SupervisedImportTypes SupervisedImportType { get; set; }
}
