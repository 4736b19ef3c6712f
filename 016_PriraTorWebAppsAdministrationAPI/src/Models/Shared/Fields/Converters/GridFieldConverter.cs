/*
 * Converts grid fields between the administration entity GridField and the API model
 * Models.GridField in both directions, one property at a time. FieldModelProfile registers it
 * through its map helper, so AutoMapper calls the matching Convert whenever either type is mapped.
 * Nested values, meaning the validation settings, the visibility settings and the column fields,
 * are mapped back through context.Mapper, so each column is handled by the converter registered
 * for its own field type. Row limits use -1 on the entity side and null on the model side to mean
 * no limit.
 */
using System.Collections.Generic;

using AutoMapper;

using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

/// <summary>
///     Model Converter to transform a Field derived class into the Data Model Field entity
/// </summary>
public class GridFieldConverter : ITypeConverter<Models.GridField, GridField>,
    ITypeConverter<GridField, Models.GridField>
{
    /// <summary>
    ///     Transforms the given <see cref="GridField" /> into a <see cref="Models.GridField" />
    /// </summary>
    /// <param name="field">Given Data Model</param>
    /// <param name="model">The Mapped Data Model - May be New</param>
    /// <param name="context">The Mapping Context</param>
    public Models.GridField Convert(GridField field, Models.GridField model, ResolutionContext context)
    {
        // AutoMapper passes the existing destination when mapping onto one. Otherwise model is
        // null and a fresh instance is created, and members not assigned below keep whatever the
        // destination already held.
        model = model ?? new Models.GridField();

        // The entity's FieldName becomes the model's Id and DisplayName becomes Name, and the
        // reverse Convert swaps them back.
        model.Id = field.FieldName;
        model.FieldColumnSettings = field.FieldColumnSettings;
        // Settings go through the profile's FieldValidationSettings and FieldVisibilitySettings
        // maps, which in turn map each contained rule to its subtype model.
        model.FieldValidationSettings = context.Mapper.Map<FieldValidationSettingsModel>(field.FieldValidationSettings);
        model.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettingsModel>(field.FieldVisibilitySettings);
        model.Name = field.DisplayName;
        model.Disabled = field.Disabled;
        model.Hidden = field.Hidden;
        model.CustomCss = field.CustomCss;

        // Grid Specific Properties
        model.Minimum = field.MinRows < 0 ? (int?)null : field.MinRows;
        // Like MinRows above, any negative MaxRows means no limit and becomes null. For example,
        // -1 gives null, 10 gives 10 and 0 stays 0.
        model.Maximum = field.MaxRows < 0 ? (int?)null : field.MaxRows;
        // Mapping to the base Models.Field array lets AutoMapper choose each column's converter by
        // its runtime type, so mixed column types each convert correctly.
        model.Columns = context.Mapper.Map<Models.Field[]>(field.Columns);
        model.ReadOnly = field.ReadOnly;
        model.LabelHidden = field.LabelHidden;
        model.HideGridHeaders = field.HideGridHeaders;
        model.HideCloneButton = field.HideCloneButton;
        model.ShowClearRowsButton = field.ShowClearRowsButton;
        model.EnableImport = field.EnableImport;
        model.ReorderRows = field.ReorderRows;
        model.DefaultIncludeHeaders = field.DefaultIncludeHeaders;
        model.EnterAddRowShortcut = field.EnterAddRowShortcut;
        model.AddRowText = field.AddRowText;
        model.SubHeader = field.SubHeader;
        model.HelpText = field.HelpText;
        model.HelpBubble = field.HelpBubble;

        // Grid specific properties
        model.GridDisplay = field.GridDisplay;
        model.GridPosition = field.GridPosition;

        return model;
    }

    /// <summary>
    ///     Transforms the given <see cref="Models.GridField" /> into a <see cref="GridField" />
    /// </summary>
    /// <param name="model">Given Field Model</param>
    /// <param name="field">The Field to Map Into - May be New</param>
    /// <param name="context">The Mapping Context</param>
    public GridField Convert(Models.GridField model, GridField field, ResolutionContext context)
    {
        // Same pattern as the forward Convert: an existing entity is updated in place, or a new
        // GridField is created when none is given.
        field = field ?? new GridField();

        field.FieldName = model.Id;
        field.FieldColumnSettings = model.FieldColumnSettings;
        field.FieldValidationSettings = context.Mapper.Map<FieldValidationSettings>(model.FieldValidationSettings);
        field.FieldVisibilitySettings =
            context.Mapper.Map<FieldVisibilitySettings>(model.FieldVisibilitySettings);
        field.Disabled = model.Disabled;
        field.Hidden = model.Hidden;
        field.CustomCss = model.CustomCss;
        field.DisplayName = model.Name;

        // Null limits become -1, the inverse of the forward Convert. Any negative limit, for
        // example -5, therefore comes back as -1 after a round trip.
        field.MinRows = model.Minimum ?? -1;
        field.MaxRows = model.Maximum ?? -1;
        // Each model column is mapped to the entity subtype for its runtime type through the base
        // map's IncludeAllDerived and collected into a List<Field>.
        field.Columns = context.Mapper.Map<List<Field>>(model.Columns);

        field.ReadOnly = model.ReadOnly;
        field.LabelHidden = model.LabelHidden;
        field.HideGridHeaders = model.HideGridHeaders;
        field.HideCloneButton = model.HideCloneButton;
        field.ShowClearRowsButton = model.ShowClearRowsButton;
        field.EnableImport = model.EnableImport;
        field.ReorderRows = model.ReorderRows;
        field.DefaultIncludeHeaders = model.DefaultIncludeHeaders;
        field.EnterAddRowShortcut = model.EnterAddRowShortcut;
        field.AddRowText = model.AddRowText;
        field.SubHeader = model.SubHeader;
        field.HelpText = model.HelpText;
        field.HelpBubble = model.HelpBubble;

        // Grid Specific Properties
        field.GridDisplay = model.GridDisplay;
        field.GridPosition = model.GridPosition;

        return field;
    }
}
