/*
 * Abstract base for import configurations, holding the identity, cleanup, target and schedule
 * fields shared by every import. NJsonSchema's inheritance converter writes a discriminator on
 * serialization and reads it back, so a stored import deserializes as the concrete subclass named
 * in the JsonInheritance attributes.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports.Cleanups;
using PriraTor.WebApps.Administration.Pages.Indexing;
using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;
using NJsonSchema.NewtonsoftJson.Generation;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports;

/// <summary>
/// The keys are string literals that are matched by hand to each subclass TypeId constant, not
/// linked to them, so renaming one means changing both.
/// </summary>
[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("AzureBlobImport", typeof(IndexingAzureBlobImportModel))]
[JsonInheritance("FileSystemImport", typeof(IndexingFileSystemImportModel))]
[JsonInheritance("MicrosoftEmailImport", typeof(IndexingMicrosoftEmailImportModel))]
public abstract class IndexingImportModel
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public bool Enabled { get; set; }
    public IndexingCleanupModel Cleanup { get; set; }
    public TargetConfiguration TargetConfiguration { get; set; }
    public int FrequencyMinutes { get; set; }
}
