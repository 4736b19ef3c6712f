/*
 * Scanner settings for a scan profile: colour mode, resolution and duplex, with both option enums
 * serialised by Newtonsoft as member names rather than numbers.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Web.API.Models.ScanProfiles
{
    public class ScanSettings
    {
        public ColourOptions Colour { get; set; }
        public int Dpi { get; set; }
        public DuplexOptions Duplex { get; set; }

        /// <summary>
        /// StringEnumConverter writes and reads Greyscale as the string "Greyscale" instead of 2,
        /// so reordering members does not change the JSON.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ColourOptions
        {
            [Display(Name ="Auto")]
            Auto,
            [Display(Name="Colour")]
            Colour,
            [Display(Name="Greyscale")]
            Greyscale,
            [Display(Name="Black & White")]
            BlackAndWhite,
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum DuplexOptions
        {
            [Display(Name="Single Sided")]
            SingleSided,
            [Display(Name="Double Sided")]
            DoubleSided,
        }
    }
}
