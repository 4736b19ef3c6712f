/*
 * Two enums: the flow steps for processing one field, and the user actions a field accepts. The
 * later flow names are aliases that equal earlier steps, so ApplyFieldProcessingFilters has
 * ApplyProcessingFilters' value, 5.
 */
namespace PriraTor.Kfis.Managers
{
    public enum KfiFieldFlowActions
    {
        None,
        Initialise,
        DeterminePage,
        SelectActivePage,
        Process,
        ApplyProcessingFilters,
        Validate,
        Commit,
        Reset,
        RecogniseAdhocZone,
        BrowseForValue,
        ToggleOmrValue,
        // Names Core (110) uses; new members.
        ApplyFieldProcessingFilters = ApplyProcessingFilters,
        CommitField = Commit,
        InitialiseField = Initialise,
        ProcessField = Process,
        ResetField = Reset,
        ValidateField = Validate,
    }

    public enum KfiFieldUserActionTypes
    {
        None,
        BrowseForValue,
        RecogniseZone,
        ResetField,
        SelectListItem,
        ToggleOmrValue,
    }
}
