/*
 * Registers the AutoMapper maps between the administration field entities and their API models,
 * covering fields, validation rules, visibility rules, connector settings, date defaults and
 * lookup grid import sources. The constructor creates the base Field maps with IncludeAllDerived
 * and then calls helpers, each of which adds maps in both directions. Field subtypes are handed to
 * hand-written converters through map. Validation and visibility subtypes map by matching property
 * names and are tied to their base maps with IncludeBase. Because the base maps include derived
 * ones, a value typed as the base Field is mapped by the map for its runtime subtype, which
 * converters such as GridFieldConverter rely on for nested columns.
 */
using AutoMapper;

using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models.LookupGrid;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Fields.LookupGrid;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Shared;
using PriraTor.WebApps.Administration.Validation.Fields;
using PriraTor.WebApps.Administration.Visibility.Fields;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

internal class FieldModelProfile : Profile
{
    public FieldModelProfile()
    {
        // Mapping of the base Field Class with all derived Fields
        CreateMap<Field, Models.Field>().IncludeAllDerived();
        // Each direction has its own IncludeAllDerived, so a Models.Field is also turned into the
        // entity subtype that matches its runtime type, as when GridFieldConverter maps a column
        // array back to a List<Field>.
        CreateMap<Models.Field, Field>().IncludeAllDerived();

        // Validation
        mapValidation();

        // Visibility
        mapVisibility();

        // Fields
        mapFields();

        // Shared
        sharedMaps();

        // Date Field Defaults
        dateDefaultMaps();

        // Import Sources
        mapLookupGridImportSource();
    }

    /// <summary>
    /// Plain visibility types map by matching property names in both directions through ReverseMap.
    /// Subtypes go through the generic overload so they inherit the base FieldVisibility map.
    /// </summary>
    private void mapVisibility()
    {
        // The Visibility prefix selects the visibility model, because a
        // ComparisonLogicOperatorModel with the same name also exists under Validation, as used in
        // mapValidation.
        CreateMap<ComparisonLogicOperator, Visibility.ComparisonLogicOperatorModel>().ReverseMap();
        CreateMap<FieldVisibilitySettings, FieldVisibilitySettingsModel>().ReverseMap();
        CreateMap<FieldVisibility, FieldVisibilityModel>().ReverseMap();
        CreateMap<FieldVisiblityAction, FieldVisibilityActionModel>().ReverseMap();
        CreateMap<Administration.Visibility.Fields.ComparisonVisibility, Visibility.ComparisonVisibilityModel>().ReverseMap();
        mapVisibility<ComparisonFieldVisibility, ComparisonFieldVisibilityModel>();
        // Query Field Visibility
        mapVisibility<QueryFieldVisibility, QueryFieldVisibilityModel>();
        mapVisibility<ComparisonFieldVisibility, ComparisonFieldVisibilityModel>();
        mapVisibility<CustomFieldVisibility, CustomFieldVisibilityModel>();
    }

    /// <summary>
    /// Registers one visibility subtype in both directions. The IncludeBase after each side ties
    /// that side to the base FieldVisibility map, so base-level members carry over and a value
    /// typed as the base reaches this subtype's map.
    /// </summary>
    private void mapVisibility<TValidator, TModel>()
        where TValidator : FieldVisibility
        where TModel : FieldVisibilityModel
    {
        CreateMap<TValidator, TModel>()
            .IncludeBase<FieldVisibility, FieldVisibilityModel>()
            .ReverseMap()
            .IncludeBase<FieldVisibilityModel, FieldVisibility>();
    }

    /// <summary>
    /// Shared validation types map by matching names through ReverseMap, while each rule subtype
    /// goes through mapValidator so it hangs off the base FieldValidation map.
    /// </summary>
    private void mapValidation()
    {
        // The Validation prefix picks the validation model over the same-named visibility one. The
        // Administration prefix further down does the same for ComparisonValidationModel.
        CreateMap<ComparisonLogicOperatorValidation, Validation.ComparisonLogicOperatorModel>().ReverseMap();
        CreateMap<FieldValidationSettings, FieldValidationSettingsModel>().ReverseMap();
        CreateMap<FieldValidation, FieldValidationModel>().ReverseMap();
        CreateMap<DateValueLimiter, DateValueLimiterModel>().ReverseMap();
        CreateMap<NumericValueLimiter, NumericValueLimiterModel>().ReverseMap();
        // Regex Validation
        mapValidator<RegexFieldValidation, RegexFieldValidationModel>();
        // Required Validation
        mapValidator<RequiredFieldValidation, RequiredFieldValidationModel>();
        // Comparison Validation
        CreateMap<Administration.Validation.Fields.ComparisonValidationModel, Validation.ComparisonValidationModel>().ReverseMap();
        mapValidator<ComparisonFieldValidation, ComparisonFieldValidationModel>();
        mapValidator<CustomFieldValidation, CustomFieldValidationModel>();
        // Attachment Validation
        mapValidator<AttachmentMinFieldValidation, AttachmentMinFieldValidationModel>();
        mapValidator<AttachmentMaxFieldValidation, AttachmentMaxFieldValidationModel>();
        // Numeric Validation
        mapValidator<NumericMinFieldValidation, NumericMinFieldValidationModel>();
        mapValidator<NumericMaxFieldValidation, NumericMaxFieldValidationModel>();
        mapValidator<NumericMinDecimalsFieldValidation, NumericMinDecimalsFieldValidationModel>();
        mapValidator<NumericMaxDecimalsFieldValidation, NumericMaxDecimalsFieldValidationModel>();
        // Date Validation
        mapValidator<DateMinFieldValidation, DateMinFieldValidationModel>();
        mapValidator<DateMaxFieldValidation, DateMaxFieldValidationModel>();
        mapValidator<DateFutureFieldValidation, DateFutureFieldValidationModel>();
        mapValidator<DatePastFieldValidation, DatePastFieldValidationModel>();
        // Query Validation
        mapValidator<QueryFieldValidation, QueryFieldValidationModel>();
        // Connectors
        mapValidator<ConnectorFieldValidation, ConnectorFieldValidationModel>();
        // Rating
        mapValidator<RatingFieldValidation, RatingFieldValidationModel>();
        // Confidence
        mapValidator<ConfidenceFieldValidation, ConfidenceFieldValidationModel>();
        // Likert
        mapValidator<LikertFieldValidation, LikertFieldValidationModel>();
    }

    /// <summary>
    /// Validation counterpart of the generic mapVisibility. The second IncludeBase applies to the
    /// reverse map produced by ReverseMap, not to the forward one.
    /// </summary>
    private void mapValidator<TValidator, TModel>()
        where TValidator : FieldValidation
        where TModel : FieldValidationModel
    {
        CreateMap<TValidator, TModel>()
            .IncludeBase<FieldValidation, FieldValidationModel>()
            .ReverseMap()
            .IncludeBase<FieldValidationModel, FieldValidation>();
    }

    private void dateDefaultMaps()
    {
        CreateMap<DateFieldDefaultModificationModel, Models.DateFieldDefaultModification>().ReverseMap();
        CreateMap<DateFieldDefaultTypeModel, Models.DateFieldDefaultType>().ReverseMap();
    }

    /// <summary>
    /// Connector setting keys change name on the way through. SettingValue.Id becomes
    /// SavedSetting.Key, and SavedSetting.Key becomes ConnectorSetting.Id. ReverseMap turns each
    /// simple MapFrom around, so a SavedSetting whose Key is set maps back to a SettingValue with
    /// that value as Id.
    /// </summary>
    private void sharedMaps()
    {
        // BRILELIN Integration Setting
        // Import From Source
        CreateMap<SettingValue, SavedSetting>()
            .ForMember(
                setting => setting.Key,
                expression => expression.MapFrom(value => value.Id))
            .ReverseMap();

        // BRILELIN Integration Setting
        // Import From Source
        CreateMap<SavedSetting, ConnectorSetting>()
            .ForMember(
                setting => setting.Id,
                expression => expression.MapFrom(value => value.Key))
            .ReverseMap();

        // HTML Content Type
        CreateMap<HtmlContentType, Templates.HtmlContentTypeModel>().ReverseMap();
    }

    /// <summary>
    /// Every field subtype gets its own converter that copies properties by hand. Entity and model
    /// names need not match, for example UserInfoField pairs with Models.UserField, PageSeperator
    /// with Models.Separator and ConnectorLookupField with Models.IntegrationLookupField.
    /// </summary>
    private void mapFields()
    {
        // Custom Fields
        map<CustomField, Models.CustomField, CustomFieldConverter>();
        // Existing Fields
        map<ExistingField, Models.ExistingField, ExistingFieldConverter>();
        // Grid Field
        map<GridField, Models.GridField, GridFieldConverter>();
        // Lookup Grid Fields
        map<LookupGridField, Models.LookupGridField, LookupGridFieldConverter>();
        // User Info Fields
        map<UserInfoField, Models.UserField, UserFieldConverter>();
        // ID Counter Field
        map<IDCounterField, Models.IDCounterField, IDCounterFieldConverter>();
        // Integration Lookup Field
        map<ConnectorLookupField, Models.IntegrationLookupField, IntegrationLookupFieldConverter>();
        // Integration Find Field
        map<IntegrationFindField, Models.IntegrationFindField, IntegrationFindFieldConverter>();
        // HTML Fields
        map<HtmlField, Models.HtmlField, HtmlFieldConverter>();
        // Image Fields
        map<ImageField, Models.ImageField, ImageFieldConverter>();
        // Separator Fields
        map<PageSeperator, Models.Separator, SeparatorConverter>();
        // Lookup Fields
        map<LookupField, Models.LookupField, LookupConverter>();
        // Signature Fields
        map<SignatureField, Models.SignatureField, SignatureConverter>();
        // Upload Fields
        map<UploadField, Models.UploadField, UploadConverter>();
        // Date Field
        map<DateField, Models.DateField, DateFieldConverter>();
        // Payment Field
        map<PaymentField, Models.PaymentField, PaymentConverter>();
        // Rating Field
        map<RatingField, Models.RatingField, RatingFieldConverter>();
        // Numeric Field
        map<NumericField, Models.NumericField, NumericFieldConverter>();
        // Attachment Viewer Field
        map<AttachmentViewerField, Models.AttachmentViewerField, AttachmentViewerFieldConverter>();
        // Barcode Scan Field
        map<BarcodeScanField, Models.BarcodeScanField, BarcodeScanConverter>();
        // ExternalAPIField
        map<ExternalApiField, Models.ExternalApiField, ExternalApiConverter>();
        // Time Field
        map<TimeField, Models.TimeField, TimeFieldConverter>();
        // Grid Selection Field
        map<GridSelectionField, Models.GridSelectionField, GridSelectionFieldConverter>();
        // Viewer Selector Field
        map<ViewerSelectorField, Models.ViewerSelectorField, ViewerSelectorFieldConverter>();
        // Classification Info Field
        map<ClassificationInfoField, Models.ClassificationInfoField, ClassificationInfoFieldConverter>();
        // Likert Field
        map<LikertField, Models.LikertField, LikertFieldConverter>();
    }

    /// <summary>
    /// Include is declared on each direction, so a value typed as LookupGridImportSource that is
    /// really a connector import source maps to the connector model and back. Include only points
    /// at the derived pair, which still needs its own CreateMap line.
    /// </summary>
    private void mapLookupGridImportSource()
    {
        CreateMap<LookupGridImportSource, LookupGridImportSourceModel>()
            .Include<LookupGridConnectorImportSource, LookupGridConnectorImportSourceModel>();
        CreateMap<LookupGridConnectorImportSource, LookupGridConnectorImportSourceModel>();

        CreateMap<LookupGridImportSourceModel, LookupGridImportSource>()
            .Include<LookupGridConnectorImportSourceModel, LookupGridConnectorImportSource>();
        CreateMap<LookupGridConnectorImportSourceModel, LookupGridConnectorImportSource>();

        CreateMap<MappingValue, MappingValueModel>().ReverseMap();
    }

    /// <summary>
    /// The converter type must implement both conversion directions and have a parameterless
    /// constructor, because it is created here with new.
    /// </summary>
    private void map<TField, TModel, TTypeConverter>()
        where TField : Field
        where TModel : Models.Field
        where TTypeConverter : ITypeConverter<TField, TModel>, ITypeConverter<TModel, TField>, new()
    {
        // A single instance serves both the forward and the reverse map, so it must keep no state
        // between calls.
        var converter = new TTypeConverter();
        // ConvertUsing gives the whole object to the converter, so member mappings from the base
        // Field map are not applied and every property has to be copied inside the converter.
        // IncludeBase keeps the subtype reachable when mapping through the base Field types.
        CreateMap<TField, TModel>()
            .IncludeBase<Field, Models.Field>()
            .ConvertUsing(converter);

        CreateMap<TModel, TField>()
            .IncludeBase<Models.Field, Field>()
            .ConvertUsing(converter);
    }
}
