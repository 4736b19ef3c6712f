using System.Data;
using System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.ViewManagers;
using PriraTor.LineItems;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.Managers;

/// <summary>
/// Sets metadata field list values and state yadda, yadda...
/// </summary>
/// <remarks>
/// target user is a client view model
/// </remarks>
public class FieldValueManager
{
    /// <summary>
    /// This is needed to be set true for edge field logic
    /// </summary>
    public bool ResetOtherFlagsWhenFieldValueIsChanged { get; set; } = true;
    
    /// <summary>
    /// Wraps one field's FieldState and reports each actual change to the view manager by field
    /// index and property name.
    /// </summary>
    private readonly ILogger _logger;

    public int FieldIndex { get; }
    public FieldState FieldState { get; }
    public IKfiFieldViewManager ViewManager { get; }

    public FieldValueManager(int field_index, FieldState field_state, IKfiFieldViewManager view_manager, ILogger logger)
    {
        FieldIndex = field_index;
        FieldState = field_state;
        ViewManager = view_manager;
        _logger = logger;
    }

    private void RaiseFieldPropertyChanged(string property_name)
    {
        ViewManager.PropertyChanged(FieldIndex, property_name);
    }

    public void AutomaticFieldValue(string new_value, AutomaticValueSources automatic_value_source = AutomaticValueSources.None)
    {
        SetFieldValue(new_value, FieldSourceInformation.Automatic(automatic_value_source));
    }

    public void InternalFieldValue(string new_value)
    {
        // Keeps the field's current source information, so the value changes without changing
        // where it is recorded as coming from.
        SetFieldValue(new_value, FieldState.ValueSourceInformation);
    }

    public void ManualFieldValue(string new_value, ManualValueSources manual_value_source = ManualValueSources.None)
    {
        SetFieldValue(new_value, FieldSourceInformation.Manual(manual_value_source));
    }

    public void SetFieldValue(string new_value, FieldSourceInformation source_information)
    {
        // Any non-empty value clears the operator-cleared flag, even when the value is unchanged.
        if (!string.IsNullOrEmpty(new_value))
        {
            FieldState.OperatorClearedField = false;
        }

        if (new_value != FieldState.FieldValue)
        {
            FieldState.FieldValue = new_value;
            FieldState.ValueSourceInformation = source_information;
            RaiseFieldPropertyChanged(nameof(FieldState.FieldValue));

            /* vt:110 50013 reset validation status and star */
            /* vt:172 50037 any change to value triggers a confidence reset like setting an edge where they can select a value from the list after validation is done */
            if (ResetOtherFlagsWhenFieldValueIsChanged)
            {
                FieldState.ProcessingFiltersApplied = false;
                FieldState.ValidatorStates.Clear();
                SetValidationResult(null);
                FieldState.IsCommitted = false;
            }
        }
    }

    public void ClearFieldValue()
    {
        // This empties the value and deselects the list with default source information, before
        // discovery and query results are dropped.
        SelectListItemAtIndex(-1, new());
        FieldState.DiscoveryResults = null;
        FieldState.GridResult = null;

        // The query results are disposed before they are detached.
        FieldState.QueryResults?.Dispose();
        FieldState.QueryResults   = null;
        FieldState.QueryResultsId = null;
    }

    public void SetTooltipMessage(string new_value)
    {
        if (new_value != FieldState.TooltipMessage)
        {
            FieldState.TooltipMessage = new_value;
            RaiseFieldPropertyChanged(nameof(FieldState.TooltipMessage));
        }
    }

    /// <summary>
    /// Select the item at Index in the list and set the Value
    /// </summary>
    /// <param name="item_index">Item to select</param>
    /// <returns>false if the item does not exist in the list.</returns>
    public bool SelectListItemAtIndex(int item_index, FieldSourceInformation source_information)
    {
        if (item_index == -1)
        {
            SetListIndex(-1);
            SetFieldValue(string.Empty, source_information);
            return true;
        }

        // Negative indexes other than -1 fall through to the bounds check and would index the
        // list, so callers should pass -1 or a valid index.
        if (item_index < FieldState.ListCount)
        {
            SetListIndex(item_index);
            SetFieldValue(FieldState.ListItems[item_index], source_information);
            return true;
        }

        _logger.LogWarning($"Could not select list item for field #{FieldIndex + 1}, the index is outside the bounds of the list. ItemIndex='{item_index}'");
        return false;
    }

    /// <summary>
    /// Select the item with a matching Text in the list and set the Value
    /// </summary>
    /// <param name="item_text">Text to match</param>
    /// <returns>false if the item does not exist in the list.</returns>
    public bool SelectListItemByText(string item_text, FieldSourceInformation source_information, bool ignore_case = true)
    {
        var comparison = ignore_case ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
        var index = FieldState.ListItems
                        ?.FindIndex(item => string.Equals(item, item_text, comparison))
                    ?? -1;
        // A null list or no match returns false without changing the value.
        return index > -1 && SelectListItemAtIndex(index, source_information);
    }

    public bool SelectListItemThatStartsWith(string starts_with, FieldSourceInformation source_information, bool ignore_case = true)
    {
        // An empty prefix would match the first item, so it is rejected outright.
        if (string.IsNullOrEmpty(starts_with))
        {
            throw new ArgumentException($"Value cannot be null or empty", nameof(starts_with));
        }
        var comparison = ignore_case ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
        var index = FieldState.ListItems
                        ?.FindIndex(item => item?.StartsWith(starts_with, comparison) ?? false)
                    ?? -1;
        return index > -1 && SelectListItemAtIndex(index, source_information);
    }

    /// <summary>
    /// If a list with more that one element has been defined and exists, try to find this value in the list (only SelectListItemByText) if found return true
    /// otherwise check if the field accept value and that return true to showit may not be there. 
    /// if the list does no exist or has less than 2 item select value as is and return true.
    /// if a value is not found because either AceptNonListEntry is false or the value has not been set, log a warning and return false.
    /// </summary>
    /// <param name="field">reference to field</param>
    /// <param name="value_text">value</param>
    /// <param name="source_information">To be updated when the value text is use to update the field</param>
    /// <param name="ignore_case">Ignore value case</param>
    /// <returns>returns true if there is a match in the list or accept nonlist is true.</returns>
    public bool SelectListItemOrSetText(KfiFieldConfiguration field, string value_text, FieldSourceInformation source_information, bool ignore_case = true)
    {
        value_text = value_text ?? string.Empty; // Convert null to empty string to prevent errors.
        // A list of zero or one item is not treated as a pick-list, so any value is accepted as
        // typed.
        if (FieldState.ListCount > 1)
        {
            if (SelectListItemByText(value_text, source_information, ignore_case))
            {
                return true;
            }
            else if (field.AcceptNonListEntry)
            {
                // Free text deselects the list, so the index no longer points at an item that
                // differs from the value.
                SetListIndex(-1);
                SetFieldValue(value_text, source_information);
                return true;
            }

            _logger.LogWarning($"Could not set value for field #{FieldIndex + 1}, there is no matching list item. Value='{value_text}'");
            return false;
        }
        SetFieldValue(value_text, source_information);
        return true;
    }

    public void ClearListItems()
    {
        SetListItems(null);
        SetListIndex(-1);
    }

    /// <summary>
    /// Sets item list if the list is already SET
    /// </summary>
    /// <param name="list_values"></param>
    /// <param name="clear_existing"></param>
    /// <param name="allow_blank_values"></param>
    public void AppendListItems(IEnumerable<string> list_values, bool clear_existing = true, bool allow_blank_values = false)
    {
        var items = new List<string>();
        var keep_index = -1;

        if (!clear_existing)
        {
            // The existing items are copied into a new list and appended to, and the previous
            // selection is kept when more than one item results.
            items = new List<string>(FieldState.ListItems ?? new List<string>());
            keep_index = FieldState.ListIndex;
        }
        if (list_values != null && list_values.Any())
        {
            if (!allow_blank_values) list_values = list_values?.Where(v => !string.IsNullOrEmpty(v)).ToArray();
            items.AddRange(list_values);
        }
        SetListItems(items);
        // An empty list blanks the value, and a single item is selected automatically. Both keep
        // the current source information.
        if (FieldState.ListCount == 0)
        {
            SelectListItemAtIndex(-1, FieldState.ValueSourceInformation);
        }
        else if (FieldState.ListCount == 1)
        {
            SelectListItemAtIndex(0, FieldState.ValueSourceInformation);
        }
        else
        {
            SetListIndex(keep_index);
        }
    }

    /// <summary>
    /// If the field has a list with 1 item, select the item
    /// If the list is empty, select 'blank'
    /// Otherwise do nothing
    /// </summary>
    /// <param name="source_information"></param>
    public void SelectSingleListItemOrNoneIfEmpty(FieldSourceInformation source_information)
    {
        if (FieldState.ListCount == 0)
        {
            SelectListItemAtIndex(-1, source_information);
        }
        else if (FieldState.ListCount == 1)
        {
            SelectListItemAtIndex(0, source_information);
        }
    }

    public void Reset()
    {
        ClearFieldValue();

        FieldState.Exceptions           = null; /* State */
        FieldState.HasQuestionableFill  = false;
        FieldState.LineMarkCount        = 0;
        FieldState.OperatorClearedField = false;
        FieldState.RecognitionConfidence = -1;
        FieldState.DiscoveryProfileName = null;
        
        FieldState.ValidationResult     = null;
        FieldState.ValidatorStates.Clear();
        
        FieldState.PageDetermined       = false;
        FieldState.ZonePageNumber       = 0;
        FieldState.ZoneFillPercentage   = 0;
        FieldState.ZoneRectangle        = new Rectangle();
        FieldState.ZoneResolutionResize = new DoublePoint(1, 1);
        FieldState.ZoneOffsetApplied    = false;
        
        FieldState.ZoneOffsetIsSet      = false;
        FieldState.ZoneOffset           = new Point();
        
        FieldState.IsInitialised        = false;
        FieldState.IsProcessed          = false;
        FieldState.WasSkipped           = false;

        FieldState.TooltipMessageInvalidated = false;
        FieldState.VisibleInvalidated = false;
    }

    public void SetListItems(List<string> new_value)
    {
        if (new_value != FieldState.ListItems)
        {
            FieldState.ListItems = new_value;
            RaiseFieldPropertyChanged(nameof(FieldState.ListItems));
        }
    }

    public void SetListIndex(int new_value)
    {
        int old_value = FieldState.ListIndex;
        
        if (new_value != FieldState.ListIndex)
        {
            FieldState.ListIndex = new_value;
            RaiseFieldPropertyChanged(nameof(FieldState.ListIndex));
        }

        // The selected row and discovery result are synced on every call, not only when the index
        // changes.
        SetSelectedRow(new_value);

        // The old index is captured before the update, so discovery data is refreshed only on a
        // real index change.
        SelectDiscoveryResult(old_value, new_value);
    }

    private void SetSelectedRow(int new_value)
    {
        if (new_value != FieldState.SelectedRow)
        {
            FieldState.SelectedRow = new_value;
            RaiseFieldPropertyChanged(nameof(FieldState.SelectedRow));
        }
    }

    private void SelectDiscoveryResult(int old_index, int new_index)
    {
        if (old_index != new_index)
        {
            if (new_index == -1)
            {
                SetDiscoveryProfileName(null);
                SetRecognitionConfidence(-1);
            }
            else
            {
                // An index past the discovery results gives no profile name and a confidence of
                // -1.
                var result = FieldState.DiscoveryResults?.ElementAtOrDefault(new_index);
                SetDiscoveryProfileName(result?.ProfileName);
                SetRecognitionConfidence((decimal)(result?.Confidence ?? -1));
            }
        }
    }

    private void SetDiscoveryProfileName(string new_value)
    {
        if (new_value != FieldState.DiscoveryProfileName)
        {
            FieldState.DiscoveryProfileName = new_value;
            RaiseFieldPropertyChanged(nameof(FieldState.DiscoveryProfileName));
        }
    }

    private void SetRecognitionConfidence(decimal new_value)
    {
        if (new_value != FieldState.RecognitionConfidence)
        {
            FieldState.RecognitionConfidence = new_value;
            RaiseFieldPropertyChanged(nameof(FieldState.RecognitionConfidence));
        }
    }

    public void SetValidationResult(FieldValidationResult new_value)
    {
        if (new_value != FieldState.ValidationResult)
        {
            FieldState.ValidationResult = new_value;
            RaiseFieldPropertyChanged(nameof(FieldState.ValidationResult));
        }
    }

    public void SetVisible(bool new_value)
    {
        if (new_value != FieldState.Visible)
        {
            FieldState.Visible = new_value;
            RaiseFieldPropertyChanged(nameof(FieldState.Visible));
        }
    }

    /// <summary>
    /// Creates a shallow copy of this object
    /// </summary>
    /// <returns></returns>
    public FieldValueManager Clone()
    {
        // The copy shares the same FieldState, view manager and logger, so changes made through
        // either copy affect both.
        return this.MemberwiseClone() as FieldValueManager;
    }
}
