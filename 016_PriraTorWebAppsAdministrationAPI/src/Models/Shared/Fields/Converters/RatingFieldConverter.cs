/*
 * Maps a rating field between the administration field type and the API model, in both directions,
 * as an AutoMapper type converter. The file also declares the selection-value classes that the
 * model uses. Reading a field builds the model's selection list from the stored selection values
 * or, when there are none, by splitting the stored field value. Writing a field stamps the rating
 * field type and copies the selection list back one for one. Validation and visibility settings
 * are converted through context.Mapper, so their maps must exist in the same configuration.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class RatingFieldConverter : ITypeConverter<Models.RatingField, Administration.Fields.RatingField>,
    ITypeConverter<Administration.Fields.RatingField, Models.RatingField>
{
    public Models.RatingField Convert(Administration.Fields.RatingField field, Models.RatingField? model, ResolutionContext context)
    {
        model ??= new Models.RatingField();

        model.Disabled = field.Disabled;
        model.LabelHidden = field.LabelHidden;
        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings = context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.CustomCss = field.CustomCss;
        model.ShowInSummary = field.ShowInSummary;
        model.Value = field.FieldValue;
        // Stored selection values win whenever the array is present, even if it is empty, and an
        // empty array gives the model an empty list. Only a null array falls back to the field
        // value split on ';', with each piece becoming both name and value. For example,
        // FieldValue "Poor;Good" yields (Poor, Poor) and (Good, Good). If both are null, the
        // model's list is null.
        model.RatingsSelectionValues = field.RatingsSelectionValues?.Select(value =>
                new RatingsSelectionValue(value.Name, value.Value, value.Image, value.SelectedImage))
            .ToArray() ?? field.FieldValue?.Split(';').Select(s => new RatingsSelectionValue(s)).ToArray();
        model.ImageSize = field.ImageSize;
        model.SelectionWidthPercentage = field.SelectionWidthPercentage;
        model.RatingType = field.RatingType;
        model.CascadeSelectedImages = field.CascadeSelectedImages;
        model.SelectionColour = field.SelectionColour;
        model.HideSelectionControl = field.HideSelectionControl;
        model.HideSelectionName = field.HideSelectionName;
        model.Default = field.DefaultValue;
        model.OverwriteExistingWithDefault = field.OverwriteExistingWithDefault;
        model.InputPlaceholder = field.InputPlaceholder;
        model.DisplayInline = field.DisplayInline;
        model.InlineColumns = field.InlineColumns;
        model.ReadOnly = field.ReadOnly;
        model.SuffixSymbol = field.SuffixSymbol;
        model.PrefixSymbol = field.PrefixSymbol;
        model.Hidden = field.Hidden;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.ReuseValue = field.ReuseValue;

        return model;
    }

    public Administration.Fields.RatingField Convert(Models.RatingField model, Administration.Fields.RatingField? field, ResolutionContext context)
    {
        field ??= new Administration.Fields.RatingField();
        field.DisplayName = model.Name;
        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings =
            context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings =
            context.Mapper.Map<Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.LabelHidden = model.LabelHidden;

        // The field type is set even when an existing destination is passed in, so every field
        // written through this converter is typed as a rating.
        field.FieldType = Administration.Fields.FieldTypes.Rating;
        field.FieldValue = model.Value;
        // Copies each entry into a new administration value, and a null list stays null. This
        // direction has no fallback to FieldValue. A field whose choices came only from its
        // ';'-separated value therefore gets an explicit list after one round trip.
        field.RatingsSelectionValues = model.RatingsSelectionValues?.Select(value =>
                new Administration.Fields.RatingsSelectionValue
                {
                    Name = value.Name,
                    Value = value.Value,
                    Image = value.Image,
                    SelectedImage = value.SelectedImage
                })
            .ToArray();
        field.RatingType = model.RatingType;
        field.ImageSize = model.ImageSize;
        field.SelectionWidthPercentage = model.SelectionWidthPercentage;
        field.CascadeSelectedImages = model.CascadeSelectedImages;
        field.HideSelectionControl = model.HideSelectionControl;
        field.HideSelectionName = model.HideSelectionName;
        field.SelectionColour = model.SelectionColour;
        field.CustomCss = model.CustomCss;
        // ShowInSummary is written in both directions, so a round trip keeps the stored setting.
        field.ShowInSummary = model.ShowInSummary;
        field.DefaultValue = model.Default;
        field.OverwriteExistingWithDefault = model.OverwriteExistingWithDefault;
        field.InputPlaceholder = model.InputPlaceholder;
        field.DisplayInline = model.DisplayInline;
        field.InlineColumns = model.InlineColumns;
        field.ReadOnly = model.ReadOnly;
        field.SuffixSymbol = model.SuffixSymbol;
        field.PrefixSymbol = model.PrefixSymbol;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.ReuseValue = model.ReuseValue;

        return field;
    }
}

/// <summary>
/// Selection entry used by the rating model. The constructor makes Value default to the name, so
/// new RatingsSelectionValue("Good") has Value "Good" and no images.
/// </summary>
public class RatingsSelectionValue
{
    public RatingsSelectionValue(string name, string? value = null, string? img = null, string? selectedImg = null)
    {
        Name = name;
        Value = value ?? name;
        Image = img;
        SelectedImage = selectedImg;
    }

    public string? Name { get; set; }
    public string? Value { get; set; }
    public string? Image { get; set; }
    public string? SelectedImage { get; set; }
}

/// <summary>
/// Name and value pair with the same defaulting as the rating entry: a null value is replaced by
/// the name at construction. Both properties can still be set to null afterwards.
/// </summary>
public class SelectionValue
{
    public SelectionValue(string name, string? value = null)
    {
        Name = name;
        Value = value ?? name;
    }
        
    public string? Name { get; set; }
    public string? Value { get; set; }
}
