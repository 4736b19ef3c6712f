/*
 * Base type for metadata value transforms, with one subclass per transform and polymorphic JSON
 * through NJsonSchema's inheritance converter, so a mixed list deserializes to concrete types.
 * Subclasses inherit only Enabled and add their own settings.
 */
using NJsonSchema.NewtonsoftJson.Converters;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.MetadataMappings;

/// <summary>
/// Each key is a literal kept equal by hand to a subclass TypeId, so a new transform needs both a
/// subclass and an attribute here.
/// </summary>
[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("RemoveAlpha", typeof(MetadataRemoveAlphaModel))]
[JsonInheritance("RemoveAlphaNumeric", typeof(MetadataRemoveAlphaNumericModel))]
[JsonInheritance("RemoveLineBreaks", typeof(MetadataRemoveLineBreaksModel))]
[JsonInheritance("RemoveNumeric", typeof(MetadataRemoveNumericModel))]
[JsonInheritance("RemovePeriod", typeof(MetadataRemovePeriodModel))]
[JsonInheritance("RemovePunctuationIgnorePeriod", typeof(MetadataRemovePunctuationIgnorePeriodModel))]
[JsonInheritance("RemovePunctuation", typeof(MetadataRemovePunctuationModel))]
[JsonInheritance("RemoveSpaces", typeof(MetadataRemoveSpacesModel))]
[JsonInheritance("RemoveSymbols", typeof(MetadataRemoveSymbolsModel))]
[JsonInheritance("ReplaceRegex", typeof(MetadataReplaceRegexModel))]
[JsonInheritance("ReplaceString", typeof(MetadataReplaceStringModel))]
public abstract class MetadataMapBaseModel
{
    public bool Enabled { get; set; }
}
