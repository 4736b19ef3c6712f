/*
 * Describes the per-field processing state that FieldState implements: zone placement, discovery
 * output, value and list selection, validation, warnings and processing flags. Several members are
 * read-only here, such as FieldValue, SelectedRow and ListIndex, so code that holds only this
 * interface cannot assign them. Default methods capture the value, selected row and query results
 * id into a snapshot, and later compare the live state against it to detect edits.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using PriraTor.Drawing;
using PriraTor.Kfis.InputTextValidation;
using PriraTor.LineItems;
using PriraTor.Recognition.Barcode;
using PriraTor.Recognition.Text;

namespace PriraTor.Kfis.Models;

public interface IProcessingFieldState
{
    string CapturedZoneImageFile { get; set; }

    RecognitionWord[] DiscoveryBrowseWords { get; set; }

    string DiscoveryProfileName { get; set; }

    IReadOnlyList<FieldDiscoveryResult> DiscoveryResults { get; set; }

    List<FieldError> Exceptions { get; set; }

    string FieldValue { get; }

    IGridResult GridResult { get; set; }

    bool HasDiscoveryBrowseWords { get; }

    bool HasQuestionableFill { get; set; }

    bool HasValue { get; }

    List<FieldError> IgnoredWarnings { get; set; }

    bool ImportZoneException { get; set; }

    bool IsCommitted { get; set; }

    bool IsInitialised { get; set; }

    bool IsProcessed { get; set; }

    string LastJoinedOcrWords { get; set; }

    int LineMarkCount { get; set; }

    bool HasList { get; }

    int ListCount { get; }

    int ListIndex { get; }

    List<string> ListItems { get; }

    bool OperatorClearedField { get; set; }

    bool PageDetermined { get; set; }

    bool ProcessingFiltersApplied { get; set; }

    DataTable QueryResults { get; set; }

    Guid? QueryResultsId { get; set; }

    decimal RecognitionConfidence { get; set; }

    List<FieldError> RecognitionWarnings { get; set; }

    bool Retain { get; set; }

    int SelectedRow { get; }

    bool? SupportsBrowsing { get; set; }

    TextSelectionRange TextSelectionRange { get; set; }

    string TooltipMessage { get; }

    bool TooltipMessageInvalidated { get; set; }

    bool UserCapturedZoneImage { get; set; }

    FieldValidationResult ValidationResult { get; }

    Dictionary<string, IInputTextValidatorState> ValidatorStates { get; }

    FieldSourceInformation ValueSourceInformation { get; set; }

    bool Visible { get; }

    bool VisibleInvalidated { get; set; }

    bool WasSkipped { get; set; }

    decimal ZoneFillPercentage { get; set; }

    Point ZoneOffset { get; set; }

    bool ZoneOffsetApplied { get; set; }

    bool ZoneOffsetIsSet { get; set; }

    int ZonePageNumber { get; set; }

    Rectangle ZoneRectangle { get; set; }

    Rectangle? UserDrawnZoneRectangle { get; set; }

    Rectangle? RecognitionSearchResultArea { get; set; }

    DoublePoint ZoneResolutionResize { get; set; }

    /// <summary>
    /// Callable only through an IProcessingFieldState reference, since FieldState does not
    /// redeclare it; take the snapshot before an operation that might change the field.
    /// </summary>
    public FieldValueSnapshot CreateValueSnapshot()
    {
        return new FieldValueSnapshot
        {
            FieldValue = FieldValue,
            SelectedRow = SelectedRow,
            QueryResultsId = QueryResultsId
        };
    }

    /// <summary>
    /// True when the text differs or when the row or query id differs; e.g. the same text with
    /// SelectedRow moved from -1 to 2 returns true.
    /// </summary>
    public bool FieldValueOrRowSelectionHasChanged(FieldValueSnapshot value_snapshot)
    {
        return FieldValueHasChanged(value_snapshot) || QueryResultsOrRowSelectionHasChanged(value_snapshot);
    }

    /// <summary>
    /// String != compares ordinally, so a change in letter case alone counts as a change.
    /// </summary>
    public bool FieldValueHasChanged(FieldValueSnapshot value_snapshot)
    {
        return FieldValue != value_snapshot.FieldValue;
    }
    
    /// <summary>
    /// Guid? comparison: null against null is unchanged, while null against any id is a change.
    /// </summary>
    private bool QueryResultsOrRowSelectionHasChanged(FieldValueSnapshot value_snapshot)
    {
        return QueryResultsId != value_snapshot.QueryResultsId || SelectedRow != value_snapshot.SelectedRow;
    }
}
