/*
 * Setting type tagged "select" that lists key/value option pairs and holds a Display value of type
 * SelectDisplayType.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class SelectSetting : SettingType
    {
        public override string Type => "select";

        public IEnumerable<KeyValuePair<string, string>> Options { get; set; }

        public SelectDisplayType Display { get; set; }
    }
}
