/*
 * How a date validation bound is set: a static date, an offset, or another field's id.
 * StringEnumConverter writes it by member name.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

[JsonConverter(typeof(StringEnumConverter))]
public enum DateValueLimiterModel
{
    Static,
    Offset,
    FieldId
}
