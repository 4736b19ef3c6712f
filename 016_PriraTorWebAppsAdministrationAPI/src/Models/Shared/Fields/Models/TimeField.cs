/*
 * API model of a time field, keeping its value as a string along with 24-hour and seconds display
 * flags.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models
{
    public class TimeField : Field
    {
        public const string TypeId = "time";
        
        public string? Value { get; set; }

        public bool Is24HourFormat { get; set; }
        
        public bool ShowSeconds { get; set; }
    }
}
