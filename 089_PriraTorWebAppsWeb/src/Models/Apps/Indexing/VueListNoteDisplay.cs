/*
 * Serialized by member name through StringEnumConverter, for example "HighestPriority", rather
 * than as a number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
  [JsonConverter(typeof(StringEnumConverter))]
  public enum VueListNoteDisplay
  {
    Recent,
    None,
    HighestPriority,
  }
}
