/*
 * Holds one field's runtime state during processing: where its zone sits and on which page, what
 * recognition and discovery returned, its value and where that value came from, list and grid
 * selections, validation results, warnings, exceptions and processing flags. It implements
 * IProcessingFieldState, whose default methods snapshot the value, row and query id and compare
 * against them. Disposing releases only the query results table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using PriraTor.Drawing;
using PriraTor.Kfis.InputTextValidation;
using PriraTor.LineItems;
using PriraTor.Recognition.Barcode;
using PriraTor.Recognition.Text;

namespace PriraTor.Kfis.Models;

/// <summary>
/// Per-field runtime state: zone position, recognition result, text validation
/// state, exception flags, and output accumulation.
/// </summary>
public class FieldState: IDisposable, IProcessingFieldState
{
    // ----------------------------------------
    // Zone and visibility
    // ----------------------------------------
    
    public bool Visible { get; set; }

    public bool VisibleInvalidated { get; set; } = false;

    public Point ZoneOffset { get; set; }

    public bool ZoneOffsetIsSet { get; set; }

    public bool ZoneOffsetApplied { get; set; }

    public string LastJoinedOcrWords { get; set; }

    public IReadOnlyList<FieldDiscoveryResult> DiscoveryResults { get; set; }

    /// <summary>
    /// True once DiscoveryBrowseWords holds at least one word; the empty-array default makes it
    /// false at first.
    /// </summary>
    public bool HasDiscoveryBrowseWords => DiscoveryBrowseWords.Length > 0;

    public RecognitionWord[] DiscoveryBrowseWords { get; set; } = Array.Empty<RecognitionWord>();

    public string DiscoveryProfileName { get; set; }

    public bool PageDetermined { get; set; } = false;

    public int ZonePageNumber { get; set; }

    public Rectangle ZoneRectangle { get; set; }

    public Rectangle? RecognitionSearchResultArea { get; set; }

    public Rectangle? UserDrawnZoneRectangle { get; set; }

    // ----------------------------------------
    // Recognition result output
    // ----------------------------------------

    public string FieldValue { get; set; } = string.Empty;

    /// <summary>
    /// Starts as None, so HasValue is false until a source is assigned; FieldValue being empty or
    /// not plays no part in that.
    /// </summary>
    public FieldSourceInformation ValueSourceInformation { get; set; } = FieldSourceInformation.None();

    public int ListIndex { get; set; } = -1;

    public decimal RecognitionConfidence { get; set; } = -1;

    public IGridResult GridResult { get; set; }

    public int SelectedRow { get; set; } = -1;

    /// <summary>
    /// True when the field holds list items.
    /// </summary>
    public bool HasList => ListItems != null;

    /// <summary>
    /// Number of list items. Returns 0 when there is no list.
    /// </summary>
    public int ListCount => ListItems?.Count ?? 0;

    /// <summary>
    /// Null means no list (HasList false, ListCount 0); an empty list still gives HasList true with
    /// ListCount 0.
    /// </summary>
    public List<string> ListItems { get; set; }

    // ----------------------------------------
    // Exception handling
    // ----------------------------------------

    public bool OperatorClearedField { get; set; } = false;

    // ----------------------------------------
    // Per-page processing state
    // ----------------------------------------

    public bool IsInitialised { get; set; }

    public bool IsProcessed { get; set; }

    public bool ProcessingFiltersApplied { get; set; } = false;

    public bool IsCommitted { get; set; }

    public bool WasSkipped { get; set; }

    public bool HasValue
    {
        // A null ValueSourceInformation also counts as no value.
        get { return ValueSourceInformation != null && ValueSourceInformation.ValueSource != ValueSources.None; }
    }

    public List<FieldError> RecognitionWarnings { get; set; }

    public FieldValidationResult ValidationResult { get; set; }

    public List<FieldError> IgnoredWarnings { get; set; }

    public bool ImportZoneException { get; set; }

    public List<FieldError> Exceptions { get; set; }

    public decimal ZoneFillPercentage { get; set; }

    public bool HasQuestionableFill { get; set; }

    public int LineMarkCount { get; set; }

    public DataTable QueryResults { get; set; }

    /// <summary>
    /// Compared with a snapshot's id in IProcessingFieldState to detect that the query results were
    /// replaced.
    /// </summary>
    public Guid? QueryResultsId { get; set; }

    // null = not yet determined
    public bool? SupportsBrowsing { get; set; }

    public bool UserCapturedZoneImage { get; set; }

    public string CapturedZoneImageFile { get; set; }

    public bool Retain { get; set; }

    public TextSelectionRange TextSelectionRange { get; set; }

    public string TooltipMessage { get; set; }

    public bool TooltipMessageInvalidated { get; set; }

    public bool IsDisposed { get; private set; }

    /// <summary>
    /// The IsDisposed guard makes repeated calls do nothing; only the DataTable is released, then
    /// cleared so later reads see null.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!IsDisposed)
        {
            if (disposing)
            {
                QueryResults?.Dispose();
                QueryResults = null;
            }

            IsDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// Getter only, so this one dictionary lives as long as the instance.
    /// </summary>
    public Dictionary<string, InputTextValidation.IInputTextValidatorState> ValidatorStates { get; } = new();

    /// <summary>
    /// Scale factors of 1 on both axes mean no resolution resize by default.
    /// </summary>
    public DoublePoint ZoneResolutionResize { get; set; } = new DoublePoint(1, 1);
}
