/*
 * Abstract base for lookup grid import sources; JSON reads a "type" property to choose the
 * concrete subclass, with "connector" the single registered value.
 */
using System;
using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models.LookupGrid;

[JsonConverter(typeof(JsonInheritanceConverter), "type")]
[JsonInheritance(LookupGridConnectorImportSourceModel.TypeId, typeof(LookupGridConnectorImportSourceModel))]
public abstract class LookupGridImportSourceModel
{
    public Guid Id { get; set; }
}
