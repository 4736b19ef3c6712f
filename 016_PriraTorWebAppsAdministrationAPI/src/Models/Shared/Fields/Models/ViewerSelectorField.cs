/*
 * API model of a viewer selector field, holding a default and current value plus flags for filling
 * the value from the text layer and selecting a whole page.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models
{
    public class ViewerSelectorField : Field
    {
        public const string TypeId = "viewer-selector";
        
        public string? DefaultValue { get; set; }
            
        public string? Value { get; set; }
        
        public bool PopulateValueWithTextLayer { get; set; }
        
        public bool SelectWholePage { get; set; }
    }
}
