/*
 * Holds one grid cell's text, the source it came from, validation error flags and optional
 * display/output list items. The ComputedText, OcrText and UserText setters funnel into SetText,
 * whose precedence check lets user text override the others. Accepted changes reset the validation
 * flags and call the optional change handler. NeedsUpdating and NeedsValidating tell callers
 * whether to recompute or check the cell.
 */
using System.Drawing;

namespace PriraTor.Core.LineItems;

public class GridProcessingCell
{
    public GridProcessingCell() : this(GridCellTypes.Undefined, null)
    {
    }

    public GridProcessingCell(GridCellTypes cell_type, CellChangedHandler? computed_value_changed)
    {
        Type = cell_type;

        _valueChanged = computed_value_changed;

        Text = null;
        _needsUpdating = false;
        ValueSource = CellValueSourceTypes.None;
        ListItems = null;

        Errors = CellValidationErrors.None;
    }

    public GridCellTypes Type { get; set; }

    public string? Text { get; private set; }

    public Rectangle? OcrArea { get; set; }

    public string OutputText
    {
        get
        {
            // When the text equals a list item's DisplayValue (culture-sensitive, case-sensitive),
            // that item's OutputValue is returned. Otherwise the text itself is returned, or an
            // empty string for null.
            var listItemIndex = FindListItemIndex(Text);
            return listItemIndex > -1
                ? ListItems![listItemIndex].OutputValue
                : Text ?? string.Empty;
        }
    }

    public int FindListItemIndex(string? text, StringComparison comparison_type = StringComparison.CurrentCulture)
    {
        if (ListItems is { Count: > 0 })
        {
            return ListItems.FindIndex(i => string.Equals(i.DisplayValue, text, comparison_type));
        }

        return -1;
    }

    public string ComputedText
    {
        set => SetText(value, CellValueSourceTypes.ComputedText);
    }

    public string OcrText
    {
        set => SetText(value, CellValueSourceTypes.OcrText);
    }

    public string UserText
    {
        set => SetText(value, CellValueSourceTypes.UserEntered);
    }

    private void SetText(string? text, CellValueSourceTypes value_source)
    {
        // User text is always accepted. Other text is accepted only when no source is set yet, the
        // source is unchanged, or the current OCR text is empty. For example, OCR text "12" blocks
        // a later ComputedText, but empty OCR text lets it through.
        if (value_source == CellValueSourceTypes.UserEntered || ValueSource == CellValueSourceTypes.None
                                                             || ValueSource == value_source || HasEmptyOcrText)
        {
            if (Text != text)
            {
                Text = text;

                // Automatic sources keep the LowOcrConfidence flag; user text clears every flag
                // except NeedsValidating.
                if (value_source != CellValueSourceTypes.UserEntered)
                {
                    Errors = CellValidationErrors.NeedsValidating | (Errors & CellValidationErrors.LowOcrConfidence);
                }
                else
                {
                    Errors = CellValidationErrors.NeedsValidating;
                }

                ValueSource = value_source;

                _valueChanged?.Invoke(this, new CellChangedEventArgs(new TableCellPosition()));
            }

            // Cleared even when the text is unchanged.
            _needsUpdating = false;
        }
    }

    public bool UserModified => ValueSource == CellValueSourceTypes.UserEntered;

    public void OverrideExistingValue(string? cell_text, CellValueSourceTypes text_source)
    {
        // Clearing the source first makes SetText accept the computed or OCR text whatever the
        // prior source was.
        ValueSource = CellValueSourceTypes.None;

        if (text_source == CellValueSourceTypes.ComputedText)
        {
            ComputedText = cell_text!;
        }
        else if (text_source == CellValueSourceTypes.OcrText)
        {
            OcrText = cell_text!;
        }
        else if (text_source == CellValueSourceTypes.UserEntered)
        {
            // Sets user text directly, so no change event fires, and clears NeedsValidating while
            // keeping the other flags.
            Text = cell_text;
            ValueSource = CellValueSourceTypes.UserEntered;
            Errors &= ~CellValidationErrors.NeedsValidating;
        }
        else if (text_source == CellValueSourceTypes.None)
        {
            Text = cell_text;
            // Writes the field directly, skipping the NeedsUpdating setter's checks on source and
            // cell type.
            _needsUpdating = true;
        }
    }

    public void ResetValue()
    {
        Text = null;
    }

    public void Reset()
    {
        ValueSource = CellValueSourceTypes.None;
        Text = null;
        Errors = CellValidationErrors.None;
        _needsUpdating = true;
    }

    public bool HasOcrText => ValueSource == CellValueSourceTypes.OcrText && !string.IsNullOrEmpty(Text);

    public bool HasEmptyOcrText => ValueSource == CellValueSourceTypes.OcrText && string.IsNullOrEmpty(Text);

    private bool _needsUpdating;

    public bool NeedsUpdating
    {
        get => _needsUpdating;
        // Stays false for user-entered or Undefined cells whatever value is assigned.
        set => _needsUpdating = value && ValueSource != CellValueSourceTypes.UserEntered &&
                                Type != GridCellTypes.Undefined;
    }

    public bool NeedsValidating => !NeedsUpdating && Errors.HasFlag(CellValidationErrors.NeedsValidating);

    public void SetNeedsValidating()
    {
        Errors = CellValidationErrors.NeedsValidating | (Errors & CellValidationErrors.LowOcrConfidence);
    }

    public CellValidationErrors Errors { get; set; }

    /// <summary>
    /// LowOcrConfidence alone is not an error, but combined with any other flag, such as
    /// NeedsValidating, it is.
    /// </summary>
    public bool HasError => Errors != CellValidationErrors.None && Errors != CellValidationErrors.LowOcrConfidence;

    public bool IsLowConfidence => Errors.HasFlag(CellValidationErrors.LowOcrConfidence);

    public int? OcrConfidence { get; set; }

    public CellValueSourceTypes ValueSource { get; private set; }

    public List<CellListItem>? ListItems { get; set; }

    public GridProcessingCell Copy(CellChangedHandler? new_computed_value_changed)
    {
        // Shallow copy with its own ListItems list and the new handler, so changes on the copy
        // don't notify the original's handler.
        var copy = (GridProcessingCell)MemberwiseClone();
        copy.ListItems = ListItems?.ToList();
        copy._valueChanged = new_computed_value_changed;
        return copy;
    }

    private CellChangedHandler? _valueChanged;
}
