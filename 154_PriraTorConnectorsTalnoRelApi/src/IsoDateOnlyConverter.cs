/*
 * Reads and writes dates as year-month-day text with no time part.
 */
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.TalnoRel.Api;

internal class IsoDateOnlyConverter : IsoDateTimeConverter
{
    public IsoDateOnlyConverter()
    {
        DateTimeFormat = "yyyy'-'MM'-'dd";
    }
}
