using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class RatingField : Field
{
    public new const string TypeId = "rating";

    /// <summary>
    /// If not blank extra css classes
    /// </summary>
    public string CustomCss { get; set; }

    /// <summary>
    /// Actual rating value
    /// </summary>
    public string Value { get; set; }

    /// <summary>
    /// Default value for the rating field
    /// </summary>
    public string Default { get; set; }

    /// <summary>
    /// If True then default value will be used even if Value is not empty
    /// </summary>
    public bool OverwriteExistingWithDefault { get; set; }

    /// <summary>
    /// Display the rating images horizontally instead of a list
    /// </summary>
    public bool DisplayInline { get; set; }

    /// <summary>
    /// A plain int, so an unset value loads as zero.
    /// </summary>
    public int InlineColumns { get; set; }

    /// <summary>
    /// List of rating options
    /// </summary>
    public RatingsSelectionValue[] RatingsSelectionValues { get; set; }

    /// <summary>
    /// Hidden element that gets added before the field
    /// </summary>
    public string PrefixSymbol { get; set; }

    /// <summary>
    /// Hidden element that gets added after the field
    /// </summary>
    public string SuffixSymbol { get; set; }

    /// <summary>
    /// Rating type. Has star, UpDown/hand and custom
    /// </summary>
    public string RatingType { get; set; }

    public bool CascadeSelectedImages { get; set; }

    /// <summary>
    /// Hide the selection control, radio butotn or checkbox
    /// </summary>
    public bool HideSelectionControl { get; set; }

    /// <summary>
    /// Hides the selection name
    /// </summary>
    public bool HideSelectionName { get; set; }

    /// <summary>
    /// Custom selection colour css
    /// Controls the colour of the checkbox or radio button
    /// </summary>
    public string SelectionColour { get; set; }

    /// <summary>
    /// <para>Options are, Small (16*16 - Default), Medium (22*22), Large (30*30)</para>
    /// </summary>
    public string ImageSize { get; set; }

    /// <summary>
    /// <para>This can control the width of each stacked option</para>
    /// </summary>
    public int SelectionWidthPercentage { get; set; }
}
