/*
 * Defines named scan profiles, each with an optional Id, a Default flag and ScanSettings that
 * choose the colour mode, the resolution in DPI and single- or double-sided scanning.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Features.ScanProfiles
{
    public class ScanProfile
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
        public ScanSettings ScanSettings { get; set; }
        public bool Default { get; set; }
    }
    
    public class ScanSettings
    {
        public ColourOptions Colour { get; set; }
        
        public int Dpi { get; set; }
        
        public ScanSettings.DuplexOptions Duplex { get; set;}
        
        /// <summary>
        /// Newtonsoft reads and writes these enums by member name, such as "BlackAndWhite", rather
        /// than by number, so renaming a member changes the JSON.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ColourOptions
        {
            [Display(Name = "Auto")]
            Auto,

            [Display(Name = "Colour")]
            Colour,

            [Display(Name = "Greyscale")]
            Greyscale,
            
            /// <summary>
            /// The Display name gives the readable label "Black &amp; White" for this member.
            /// </summary>
            [Display(Name = "Black & White")]
            BlackAndWhite,
        }
        
        [JsonConverter(typeof(StringEnumConverter))]
        public enum DuplexOptions
        {
            [Display(Name = "Single Sided")]
            SingleSided,

            [Display(Name = "Double Sided")]
            DoubleSided
        }
    }
}
