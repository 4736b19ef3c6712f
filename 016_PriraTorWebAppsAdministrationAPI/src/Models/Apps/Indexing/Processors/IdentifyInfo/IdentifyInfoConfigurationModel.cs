/*
 * Empty abstract base for the detection configurations an identify stage can hold. NJsonSchema's
 * converter picks the concrete subclass from its kebab-case discriminator key, and these
 * subclasses carry no TypeId constants.
 */
using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors.IdentifyInfo;

[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("azure-ai-language", typeof(IdentifyAzureAiLanguageConfigurationModel))]
[JsonInheritance("credit-card", typeof(IdentifyCreditCardConfigurationModel))]
[JsonInheritance("presidio", typeof(IdentifyPresidioConfigurationModel))]
[JsonInheritance("text", typeof(IdentifyTextConfigurationModel))]
public abstract class IdentifyInfoConfigurationModel;
