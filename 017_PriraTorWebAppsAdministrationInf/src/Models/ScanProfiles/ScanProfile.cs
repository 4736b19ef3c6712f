/*
 * Describes a named scan profile with a colour mode, DPI and duplex choice, plus a Default flag.
 * StringEnumConverter on each enum type makes Json.NET write the enum names instead of their
 * numbers. The Display attributes give the labels shown to users.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.ScanProfiles;

public class ScanProfile
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public ScanSettings ScanSettings { get; set; }
    public bool Default { get; set; }
}

public class ScanSettings
{
    /// <summary>
    /// The converter sits on the enum type, so renaming a member changes the stored JSON and breaks
    /// reading older data. The numeric values are fixed explicitly.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ColourOptions
    {
        [Display(Name = "Auto")]
        Auto = 0,
        [Display(Name = "Colour")]
        Colour = 1,
        [Display(Name = "Greyscale")]
        Greyscale = 2,
        [Display(Name = "Black & White")]
        BlackAndWhite = 3
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum DuplexOptions
    {
        [Display(Name = "Single Sided")]
        SingleSided = 0,
        [Display(Name = "Double Sided")]
        DoubleSided = 1
    }

    public ColourOptions Colour { get; set; }
    public int Dpi { get; set; }
    public DuplexOptions Duplex { get; set; }
}
