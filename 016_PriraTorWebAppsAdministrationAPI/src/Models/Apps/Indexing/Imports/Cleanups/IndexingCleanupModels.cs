/*
 * Cleanup configurations for indexing imports, read and written polymorphically through
 * NJsonSchema's JsonInheritanceConverter using the keys listed on the base class.
 */
using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports.Cleanups;

/// <summary>
///     The cleanup configuration.
/// </summary>
[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("DeleteCleanup", typeof(IndexingDeleteCleanupModel))]
[JsonInheritance("MoveCleanup", typeof(IndexingMoveCleanupModel))]
[JsonInheritance("MoveEmailCleanup", typeof(IndexingMoveEmailCleanupModel))]
public abstract class IndexingCleanupModel { }

/// <summary>
/// Each TypeId constant repeats its JsonInheritance key. Const members are not serialized, so
/// keeping the two strings equal is left to whoever edits them.
/// </summary>
public class IndexingDeleteCleanupModel : IndexingCleanupModel
{
    public const string TypeId = "DeleteCleanup";
}

public class IndexingMoveCleanupModel : IndexingCleanupModel
{
    public const string TypeId = "MoveCleanup";
    /// <summary>
    /// MoveDestination is a non-nullable string with no initializer, so it holds null until set;
    /// MoveDestinationFolder below is declared nullable instead.
    /// </summary>
    public string MoveDestination { get; set; }
}

public class IndexingMoveEmailCleanupModel : IndexingCleanupModel
{
    public const string TypeId = "MoveEmailCleanup";
    public string? MoveDestinationFolder { get; set; }
}
