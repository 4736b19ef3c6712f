/*
 * Maps lookup grid fields in both directions between the administration LookupGridField and the
 * API LookupGridField model. Besides the common field properties, a grid carries Columns, which
 * are themselves fields, and an ImportSource. Both are converted through context.Mapper, so each
 * column goes through the mapper's maps for Field rather than being copied here. The two Convert
 * methods mirror each other; each fills the given destination or a new one.
 */
using AutoMapper;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models.LookupGrid;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using Field = PriraTor.WebApps.Administration.Fields.LookupGridField;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

public class LookupGridFieldConverter : ITypeConverter<LookupGridField, Field>,
                                        ITypeConverter<Field, LookupGridField>
{
    public LookupGridField Convert(Field field, LookupGridField model, ResolutionContext context)
    {
        // A null destination means AutoMapper wants a new model; an existing one is updated in
        // place.
        model ??= new LookupGridField();

        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        model.FieldValidationSettings =
            context.Mapper.Map<Validation.FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.Disabled = field.Disabled;
        model.Hidden = field.Hidden;
        model.CustomCss = field.CustomCss;
        // Columns become a Models.Field array here and a List of Administration.Fields.Field in
        // the reverse method, so the collection type switches between array and list on each trip.
        model.Columns = context.Mapper.Map<Models.Field[]>(field.Columns);
        model.ReadOnly = field.ReadOnly;
        model.LabelHidden = field.LabelHidden;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;
        model.GridDisplay = field.GridDisplay;
        model.GridPosition = field.GridPosition;
        // The import source goes through the mapper to LookupGridImportSourceModel; the reverse
        // method maps it back to LookupGridImportSource.
        model.ImportSource = context.Mapper.Map<LookupGridImportSourceModel>(field.ImportSource);

        return model;
    }

    public Field Convert(LookupGridField model, Field field, ResolutionContext context)
    {
        field ??= new Field();

        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings =
            context.Mapper.Map<Administration.Fields.FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings =
            context.Mapper.Map<Administration.Fields.FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.CustomCss = model.CustomCss;
        field.DisplayName = model.Name;
        // Columns are produced as a List here, matching the list type assigned to the
        // administration field.
        field.Columns = context.Mapper.Map<List<Administration.Fields.Field>>(model.Columns);
        field.ReadOnly = model.ReadOnly;
        field.LabelHidden = model.LabelHidden;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;
        field.GridDisplay = model.GridDisplay;
        field.GridPosition = model.GridPosition;
        field.ImportSource = context.Mapper.Map<Administration.Fields.LookupGrid.LookupGridImportSource>(model.ImportSource);

        return field;
    }
}
