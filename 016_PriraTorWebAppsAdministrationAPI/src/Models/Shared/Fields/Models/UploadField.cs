/*
 * API model of an upload field with type, size and viewer options.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models
{
    public class UploadField : Field
    {
        public const string TypeId = "upload";
        
        public string? AllowedTypes { get; set; }
        
        public int MaximumSize { get; set; }
        
        /// <summary>
        /// DefaultValue is metadata only; a newly constructed instance still has Multiple false
        /// unless a serializer or schema applies the attribute.
        /// </summary>
        [DefaultValue(true)]
        public bool Multiple { get; set; }
        
        public string? HelpText { get; set; }
        
        public bool ShowViewer { get; set; }
    }
}
