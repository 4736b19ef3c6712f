/*
 * Bindable state and commands for one input field. It covers the caption and text, the editor kind
 * and size limits, list items and selection, and error display. It also holds the retain check
 * box, zone recognition flags and the commands behind its buttons and menu items. Apart from Index
 * and the commands, each property keeps a backing field and goes through the base class's setter
 * helpers: SetValueProperty for value types and SetProperty for references. The setters store only
 * their own value, and nothing here keeps related properties consistent, so whoever fills the
 * model must set them together.
 */
using System.Collections.Generic;

using PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

internal class KfiFieldInputViewModel : ObservableObject, IFieldZoneReference
{
    #region Properties
    /// <summary>
    /// A plain auto-property that, unlike the other state properties, does not pass through the
    /// setter helpers.
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// AllowMultipleAdhocZoneSelections is stored independently of this flag.
    /// </summary>
    private bool _adhocZoneRecognitionAllowed;
    public bool AdhocZoneRecognitionAllowed
    {
        get
        {
            return _adhocZoneRecognitionAllowed;
        }
        set
        {
            SetValueProperty(ref _adhocZoneRecognitionAllowed, value);
        }
    }

    private bool _allowMultipleAdhocZoneSelections;
    public bool AllowMultipleAdhocZoneSelections
    {
        get
        {
            return _allowMultipleAdhocZoneSelections;
        }
        set
        {
            SetValueProperty(ref _allowMultipleAdhocZoneSelections, value);
        }
    }

    /// <summary>
    /// Nullable, and null until a zone is assigned.
    /// </summary>
    private FieldZoneViewModel? _fieldZone;
    public FieldZoneViewModel? FieldZone
    {
        get
        {
            return _fieldZone;
        }
        set
        {
            SetProperty(ref _fieldZone, value);
        }
    }

    private bool _browseButtonVisible;
    public bool BrowseButtonVisible
    {
        get
        {
            return _browseButtonVisible;
        }
        set
        {
            SetValueProperty(ref _browseButtonVisible, value);
        }
    }

    private bool _canShowDiscoveryFormMenuItem;
    public bool CanShowDiscoveryFormMenuItem
    {
        get
        {
            return _canShowDiscoveryFormMenuItem;
        }
        set
        {
            SetValueProperty(ref _canShowDiscoveryFormMenuItem, value);
        }
    }


    /// <summary>
    /// Caption, ErrorMessage and Text start as empty strings rather than null, so bindings see ""
    /// before anything is assigned.
    /// </summary>
    private string _caption = string.Empty;
    public string Caption
    {
        get
        {
            return _caption;
        }
        set
        {
            SetProperty(ref _caption, value);
        }
    }

    private bool _indentCaption;
    public bool IndentCaption
    {
        get
        {
            return _indentCaption;
        }
        set
        {
            SetValueProperty(ref _indentCaption, value);
        }
    }

    /// <summary>
    /// Only stored here; nothing in this class moves keyboard focus when it changes.
    /// </summary>
    private bool _isFocused;
    public bool IsFocused
    {
        get
        {
            return _isFocused;
        }
        set
        {
            SetValueProperty(ref _isFocused, value);
        }
    }

    private bool _isMandatory;
    public bool IsMandatory
    {
        get
        {
            return _isMandatory;
        }
        set
        {
            SetValueProperty(ref _isMandatory, value);
        }
    }

    /// <summary>
    /// HasError, ErrorLevel and ErrorMessage are independent. Setting one leaves the others
    /// unchanged, so clearing an error means resetting all three.
    /// </summary>
    private bool _hasError;
    public bool HasError
    {
        get
        {
            return _hasError;
        }
        set
        {
            SetValueProperty(ref _hasError, value);
        }
    }

    private ErrorLevels _errorLevel;
    public ErrorLevels ErrorLevel
    {
        get
        {
            return _errorLevel;
        }
        set
        {
            SetValueProperty(ref _errorLevel, value);
        }
    }

    private string _errorMessage = string.Empty;
    public string ErrorMessage
    {
        get
        {
            return _errorMessage;
        }
        set
        {
            SetProperty(ref _errorMessage, value);
        }
    }

    /// <summary>
    /// No range check is applied, and the default is 0.
    /// </summary>
    private int _maxLength;
    public int MaxLength
    {
        get
        {
            return _maxLength;
        }
        set
        {
            SetValueProperty(ref _maxLength, value);
        }
    }

    /// <summary>
    /// EditControlVisible, Visible and OverrideVisibility are separate flags with no rule between
    /// them in this class.
    /// </summary>
    private bool _editControlVisible;
    public bool EditControlVisible
    {
        get { return _editControlVisible; }
        set { SetValueProperty(ref _editControlVisible, value); }
    }

    private EditorControlTypes _editorControlType;
    public EditorControlTypes EditorControlType
    {
        get { return _editorControlType; }
        set { SetValueProperty(ref _editorControlType, value); }
    }

    private bool _isReadOnly;
    public bool IsReadOnly
    {
        get
        {
            return _isReadOnly;
        }
        set
        {
            SetValueProperty(ref _isReadOnly, value);
        }
    }

    private double _fontSize;
    public double FontSize
    {
        get { return _fontSize; }
        set { SetValueProperty(ref _fontSize, value); }
    }

    /// <summary>
    /// DisplayIndentToMarginConverter turns an int count of this kind into a left margin of four
    /// space widths per unit. Zero or less yields UnsetValue from that converter.
    /// </summary>
    private int _displayIndentCount;
    public int DisplayIndentCount
    {
        get { return _displayIndentCount; }
        set { SetValueProperty(ref _displayIndentCount, value); }
    }

    /// <summary>
    /// DisplayLengthToDipsConverter turns a character count of this kind into a control width,
    /// sizing counts up to 5 by the width of "W".
    /// </summary>
    private int _displayLength;
    public int DisplayLength
    {
        get { return _displayLength; }
        set { SetValueProperty(ref _displayLength, value); }
    }

    private double _labelFontSize;
    public double LabelFontSize
    {
        get { return _labelFontSize; }
        set { SetValueProperty(ref _labelFontSize, value); }
    }

    /// <summary>
    /// List&lt;string&gt; raises no collection-change events, so changes reach bindings when a new
    /// list is assigned, not when the existing list is edited in place.
    /// </summary>
    private List<string> _listItems = new List<string>();
    public List<string> ListItems
    {
        get
        {
            return _listItems;
        }
        set
        {
            SetProperty(ref _listItems, value);
        }
    }

    private bool _locked;
    public bool Locked
    {
        get
        {
            return _locked;
        }
        set
        {
            SetValueProperty(ref _locked, value);
        }
    }

    /// <summary>
    /// MaxLines and MinLines both default to 1, and neither setter checks that MinLines does not
    /// exceed MaxLines.
    /// </summary>
    private int _maxLines = 1;
    public int MaxLines
    {
        get
        {
            return _maxLines;
        }
        set
        {
            SetValueProperty(ref _maxLines, value);
        }
    }

    private int _minLines = 1;
    public int MinLines
    {
        get
        {
            return _minLines;
        }
        set
        {
            SetValueProperty(ref _minLines, value);
        }
    }

    private bool _overrideVisibility;
    public bool OverrideVisibility
    {
        get { return _overrideVisibility; }
        set { SetValueProperty(ref _overrideVisibility, value); }
    }

    private bool _retainCheckBoxVisible;
    public bool RetainCheckBoxVisible
    {
        get { return _retainCheckBoxVisible; }
        set { SetValueProperty(ref _retainCheckBoxVisible, value); }
    }

    /// <summary>
    /// Stored independently of RetainCheckBoxVisible, so it can be true while the check box is
    /// hidden.
    /// </summary>
    private bool _retainChecked;
    public bool RetainChecked
    {
        get { return _retainChecked; }
        set { SetValueProperty(ref _retainChecked, value); }
    }

    /// <summary>
    /// Starts at -1, the WPF selector value for no selection. It is not checked against the size of
    /// ListItems.
    /// </summary>
    private int _selectedIndex = -1;
    public int SelectedIndex
    {
        get
        {
            return _selectedIndex;
        }
        set
        {
            SetValueProperty(ref _selectedIndex, value);
        }
    }

    private bool _showDropDown;
    public bool ShowDropDown
    {
        get
        {
            return _showDropDown;
        }
        set
        {
            SetValueProperty(ref _showDropDown, value);
        }
    }

    /// <summary>
    /// Nullable, and null until a selection range is assigned.
    /// </summary>
    private TextSelectionRangeViewModel? _textSelectionRange;
    public TextSelectionRangeViewModel? TextSelectionRange
    {
        get
        {
            return _textSelectionRange;
        }
        set
        {
            SetProperty(ref _textSelectionRange, value);
        }
    }

    private string _text = string.Empty;
    public string Text
    {
        get
        {
            return _text;
        }
        set
        {
            SetProperty(ref _text, value);
        }
    }

    private bool _userCommitted;
    public bool UserCommitted
    {
        get
        {
            return _userCommitted;
        }
        set
        {
            SetValueProperty(ref _userCommitted, value);
        }
    }

    private bool _visible;
    public bool Visible
    {
        get
        {
            return _visible;
        }
        set
        {
            SetValueProperty(ref _visible, value);
        }
    }

    /// <summary>
    /// All nine commands are auto-properties with no initializer, so each is null until the code
    /// that builds this model assigns it.
    /// </summary>
    public IDelegateCommand BrowseCommand { get; set; }
    public IDelegateCommand PreviewKeyDownCommand { get; set; }
    public IDelegateCommand ResetCommand { get; set; }
    public IDelegateCommand RetainCheckAllCommand { get; set; }
    public IDelegateCommand RetainChangedCommand { get; set; }
    public IDelegateCommand RetainUncheckAllCommand { get; set; }
    public IDelegateCommand ShowDiscoveryFormCommand { get; set; }
    public IDelegateCommand ShowFieldFormCommand { get; set; }
    public IDelegateCommand ShowFieldInfoCommand { get; set; }
    #endregion Properties
}
