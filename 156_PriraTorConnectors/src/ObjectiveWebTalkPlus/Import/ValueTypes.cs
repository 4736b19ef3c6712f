/*
 * Date-only or date-time value kinds; EnumMember fixes their serialized names.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import;

[DataContract]
public enum ValueTypes
{
    [EnumMember(Value = "Date")]
    Date,
    [EnumMember(Value = "DateTime")]
    DateTime
}
