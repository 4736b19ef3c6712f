/*
 * Abstract base for field validation rules, with one subclass per kind of check, held in a list by
 * FieldValidationSettingsModel. Newtonsoft.Json picks the subclass from a discriminator value
 * through the NJsonSchema inheritance converter. The base supplies an id, a name, an on/off switch
 * and the message text.
 */
using System;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

// No discriminator property name is passed here, unlike on Field, so the converter's own default
// property name carries the rule kind rather than "type". Values come from TypeId constants where
// a subclass has one, and from inline strings otherwise.
[Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance(RequiredFieldValidationModel.TypeId, typeof(RequiredFieldValidationModel))]
[JsonInheritance(RegexFieldValidationModel.TypeId, typeof(RegexFieldValidationModel))]
[JsonInheritance("comparison", typeof(ComparisonFieldValidationModel))]
[JsonInheritance("custom", typeof(CustomFieldValidationModel))]
[JsonInheritance("attachmentMinFiles", typeof(AttachmentMinFieldValidationModel))]
[JsonInheritance("attachmentMaxFiles", typeof(AttachmentMaxFieldValidationModel))]
[JsonInheritance(NumericMinFieldValidationModel.TypeId, typeof(NumericMinFieldValidationModel))]
[JsonInheritance(NumericMaxFieldValidationModel.TypeId, typeof(NumericMaxFieldValidationModel))]
[JsonInheritance(NumericMinDecimalsFieldValidationModel.TypeId, typeof(NumericMinDecimalsFieldValidationModel))]
[JsonInheritance(NumericMaxDecimalsFieldValidationModel.TypeId, typeof(NumericMaxDecimalsFieldValidationModel))]
[JsonInheritance("dateFuture", typeof(DateFutureFieldValidationModel))]
[JsonInheritance("datePast", typeof(DatePastFieldValidationModel))]
[JsonInheritance("dateMin", typeof(DateMinFieldValidationModel))]
[JsonInheritance("dateMax", typeof(DateMaxFieldValidationModel))]
[JsonInheritance(QueryFieldValidationModel.TypeId, typeof(QueryFieldValidationModel))]
[JsonInheritance("connector", typeof(ConnectorFieldValidationModel))]
[JsonInheritance(RatingFieldValidationModel.TypeId, typeof(RatingFieldValidationModel))]
[JsonInheritance("confidence", typeof(ConfidenceFieldValidationModel))]
public abstract class FieldValidationModel
{
    // Newtonsoft.Json builds the object, running this initializer, before applying the JSON. A
    // rule whose JSON omits Id therefore gets a new random Guid on every load, while one that
    // carries an Id keeps it.
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Name { get; set; }
    // Rules start enabled, so JSON without an Enabled value yields true, not false.
    public bool Enabled { get; set; } = true;
    public string ValidationMessage { get; set; }
}
