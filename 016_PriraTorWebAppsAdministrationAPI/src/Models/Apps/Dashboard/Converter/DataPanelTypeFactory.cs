/*
 * Supplies the concrete dashboard panel object for a JSON object by reading its "type" string;
 * Create is the override the inherited creation converter uses.
 */
using System;
using Newtonsoft.Json.Linq;

using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.DataPanels;
using PriraTor.WebApps.Seedwork.API.Serialisation;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.Converter;

public class DataPanelTypeFactory : JsonCreationConverter<DataPanel>
{
    protected override DataPanel Create(Type objectType, JObject jObject)
    {
        var type = jObject["type"].Value<string>();

        // Matching is exact and case-sensitive, so a value such as "Table" throws
        // ArgumentOutOfRangeException.
        return type switch
        {
            "table" => new DataPanelTable(), 
            "single" => new DataPanelSingleItem(), 
            "spacer" => new DataPanelSpacer(), 
            "chart" => new DataPanelChart(),
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
