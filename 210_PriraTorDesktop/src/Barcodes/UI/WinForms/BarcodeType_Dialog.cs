/*
 * Lets the user pick either a set of regular barcode types to search for or one of the special
 * "none"/"Unknown" modes, and writes the result back through the ref parameter.
 * ShowBarcodeTypeDialog stores the incoming mask and the accepted types, then passes
 * AddBarcodeTypes to ShowOIDialog. AddBarcodeTypes shows a radio button for each special value in
 * the accepted list and builds one sorted checkbox per regular type. The radio and checkbox
 * handlers keep _barcodeTypes in step with the controls, and _isLoading stops them from reacting
 * to changes made by the code itself. OK_Button_Click rebuilds the final mask from the chosen
 * radio button or the ticked boxes.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Common;
using PriraTor.Core.Processing;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Barcodes.UI.WinForms;

/// <summary>
/// Presents the user with a dialog to specify which barcode type(s) to search for together with a range of "Page Break" barcode options
/// </summary>
/// <seealso cref="FenveTia" />
internal partial class BarcodeType_Dialog : FenveTia
{
    /// <summary>
    /// Working mask that the handlers edit; it is copied back to the caller only when the dialog
    /// returns OK.
    /// </summary>
    private BarcodeTypeFlags _barcodeTypes;
    /// <summary>
    /// The accepted types are walked in this order, but the checkboxes are sorted by name
    /// afterwards.
    /// </summary>
    private List<BarcodeTypeFlags> _acceptedBarcodeTypes;

    /// <summary>
    /// Whether we are are in initialisation
    /// for things such as, whether when a checkbox
    /// is checked, whether we are initialising or if the user did it
    /// THIS stops an infinite loop.
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// Holds one checkbox per accepted regular type, and each Tag holds its BarcodeTypeFlags value;
    /// AddBarcodeTypes fills it.
    /// </summary>
    private readonly List<CheckBox> _barcodeCheckboxes = [];

    public BarcodeType_Dialog(AppContext app_context,
                              ILogger logger)
        : base(app_context, logger)
    {
        InitializeComponent();
    }

    public DialogResult ShowBarcodeTypeDialog(IWin32Window? owner,
                                              IEnumerable<BarcodeTypeFlags> accepted_barcode_types,
                                              ref BarcodeTypeFlags barcode_types)
    {
        _barcodeTypes = barcode_types;
        // A null list is treated as empty, which leaves no checkboxes and no visible special radio
        // buttons.
        _acceptedBarcodeTypes = (accepted_barcode_types ?? []).ToList();

        // ReSharper disable once InvertIf
        if (ShowOIDialog(owner, AddBarcodeTypes) == DialogResult.OK)
        {
            // On any result other than OK the caller's value is left untouched.
            barcode_types = _barcodeTypes;
        }

        return _dialogResult;
    }

    private bool AddBarcodeTypes()
    {
        // Set so that the Checked assignments below do not run the radio handler, which would
        // reload the checkbox states mid-setup.
        _isLoading = true;

        Unknown_RadioButton.Visible = false;
        None_RadioButton.Visible = false;
        NoneFixedPageCount_RadioButton.Visible = false;
        NoneSeparatorPages_RadioButton.Visible = false;
        // This is only a default: any special radio set to true below takes the checked state from
        // it.
        SpecifyTypes_RadioButton.Checked = true; // assume we want to specify types

        // walk through accepted barcode types to figure out what we are displaying
        foreach (BarcodeTypeFlags type in _acceptedBarcodeTypes)
        {
            // False only for the four special values; each of those maps to a radio button, and
            // every other value gets a checkbox.
            var isAcceptedType = type is not (BarcodeTypeFlags.Unknown
                or BarcodeTypeFlags.NonePageBreakWithoutIndex
                or BarcodeTypeFlags.NonePageBreakFixedCount
                or BarcodeTypeFlags.NonePageBreakForSeparatorPages);
            if (!isAcceptedType)
            {
                switch (type)
                {
                    case BarcodeTypeFlags.Unknown:
                        Unknown_RadioButton.Visible = true;
                        // Checked only when the incoming value is exactly this special value, not
                        // when it merely contains its bits.
                        Unknown_RadioButton.Checked = _barcodeTypes == type;
                        break;
                    case BarcodeTypeFlags.NonePageBreakWithoutIndex:
                        None_RadioButton.Visible = true;
                        None_RadioButton.Checked = _barcodeTypes == type;
                        break;
                    case BarcodeTypeFlags.NonePageBreakFixedCount:
                        NoneFixedPageCount_RadioButton.Visible = true;
                        NoneFixedPageCount_RadioButton.Checked = _barcodeTypes == type;
                        break;
                    case BarcodeTypeFlags.NonePageBreakForSeparatorPages:
                        NoneSeparatorPages_RadioButton.Visible = true;
                        NoneSeparatorPages_RadioButton.Checked = _barcodeTypes == type;
                        break;
                }
            }
            else
            {
                _barcodeCheckboxes.Add(CreateBarcodeCheckBox(type));
            }
        }

        // sort by the barcode name
        _barcodeCheckboxes.Sort((x, y) => string.Compare(x.Text, y.Text));

        // AddRows lets the single designed row grow into one row per checkbox.
        BarcodeTypes_TableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.AddRows;
        BarcodeTypes_TableLayoutPanel.Controls.AddRange(_barcodeCheckboxes.ToArray());

        AutoSizeRows(BarcodeTypes_TableLayoutPanel); // the list of barcodes may be appearing from no existences, so we need to recalculate the rows to show.

        // With no regular types, the "specify" option is hidden because there would be nothing to
        // tick.
        SpecifyTypes_RadioButton.Visible = _barcodeCheckboxes.Count > 0;
        if (_barcodeCheckboxes.Count > 0
            && !_barcodeTypes.IsRegularBarcodeType())
        {
            // When there are type checkboxes and the incoming value is not a regular barcode mask,
            // the assumed SpecifyTypes choice is dropped. The block below then falls back to
            // Unknown if no other radio matched the incoming value.
            SpecifyTypes_RadioButton.Checked = false; // go with unknown by default
        }

        // Fallback when no visible choice matched the incoming value: Unknown is preferred if it
        // is offered, otherwise the "specify" option is used.
        if (!Unknown_RadioButton.Checked
            && !SpecifyTypes_RadioButton.Checked
            && !None_RadioButton.Checked
            && !NoneFixedPageCount_RadioButton.Checked
            && !NoneSeparatorPages_RadioButton.Checked)
        {
            if (Unknown_RadioButton.Visible)
            {
                Unknown_RadioButton.Checked = true;
                _barcodeTypes = BarcodeTypeFlags.Unknown;
            }
            else
            {
                SpecifyTypes_RadioButton.Checked = true;
            }
        }

        _isLoading = false;
        // Enables the checkbox group only for the "specify" option; the initial ticks were already
        // set by CreateBarcodeCheckBox.
        RefreshCheckBoxStatuses();

        // If the mask still holds a special non-barcode value, it is reset so that a later tick
        // ORs into Unknown instead of into that value.
        if (_barcodeTypes.IsNonBarcodeType())
        {
            _barcodeTypes = BarcodeTypeFlags.Unknown;
        }

        return true;
    }

    private void LoadBarcodeCheckBoxValues()
    {
        // While _isLoading is set the checkbox handler returns early, so these programmatic ticks
        // leave _barcodeTypes unchanged.
        _isLoading = true;

        foreach (CheckBox checkBox in _barcodeCheckboxes)
        {
            if (SpecifyTypes_RadioButton.Checked)
            {
                var checkBoxType = (BarcodeTypeFlags)checkBox.Tag!;
                // A box is ticked only if all its bits are in the mask, e.g. mask A|B ticks A's
                // box since (A|B)&A == A.
                checkBox.Checked = (_barcodeTypes & checkBoxType) == checkBoxType;
            }
            else
            {
                // Outside the "specify" mode the ticks are only a display in a disabled group: all
                // ticked for Unknown, all cleared for the "none" modes.
                checkBox.Checked = Unknown_RadioButton.Checked;
            }
        }

        _isLoading = false;
    }

    private void RefreshCheckBoxStatuses()
    {
        BarcodeTypes_GroupBox.Enabled = SpecifyTypes_RadioButton.Checked;
    }

    private bool SpecificBarcodeSelected()
    {
        foreach (CheckBox checkBox in _barcodeCheckboxes)
        {
            if (checkBox.Checked)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The designer's single row is Percent 50; switching every row to AutoSize stops the added
    /// checkbox rows from sharing a percentage height.
    /// </summary>
    private void AutoSizeRows(TableLayoutPanel table_layout)
    {
        foreach (RowStyle style in table_layout.RowStyles)
        {
            if (style.SizeType != SizeType.AutoSize)
            {
                style.SizeType = SizeType.AutoSize;
            }
        }
    }

    /// <summary>
    /// Checked is assigned before the handler is attached, so the initial state does not raise
    /// BarcodeType_CheckBox_CheckedChanged.
    /// </summary>
    private CheckBox CreateBarcodeCheckBox(BarcodeTypeFlags barcode_type)
    {
        CheckBox c = new()
        {
            AutoSize = true,
            Margin = new Padding(3, 0, 3, 0),
            Text = BarcodeRecognition.BarcodeNameFromType(barcode_type,
                                                          _logger),
            Tag = barcode_type
        };

        Common_ToolTip.SetToolTip(c,
                                  "Search for '" + c.Text + "' barcode types");

        // Special values are ticked only on an exact match. A regular type is ticked when a
        // regular incoming mask contains all its bits. When the mask is 0, every type except
        // OneDimensionalBarcode and PDF417 is pre-ticked.
        c.Checked = barcode_type switch
        {
            BarcodeTypeFlags.Unknown
                or BarcodeTypeFlags.NonePageBreakWithoutIndex
                or BarcodeTypeFlags.NonePageBreakFixedCount
                or BarcodeTypeFlags.NonePageBreakForSeparatorPages
            => _barcodeTypes == barcode_type,

            _ => (_barcodeTypes.IsRegularBarcodeType()
                        && (_barcodeTypes & barcode_type) == barcode_type)
                    || (_barcodeTypes == 0
                        && barcode_type != BarcodeTypeFlags.OneDimensionalBarcode
                        && barcode_type != BarcodeTypeFlags.PDF417)
        };

        c.CheckedChanged += BarcodeType_CheckBox_CheckedChanged;
        return c;
    }

    private void OK_Button_Click(object? sender,
                                 EventArgs e)
    {
        // With nothing ticked the dialog stays open after the warning, so OK never returns an
        // empty specific selection.
        if (SpecifyTypes_RadioButton.Checked
            && !SpecificBarcodeSelected())
        {
            LoggingNotification.LogWarningAndShowUser("Please select a barcode type to search for",
                                                      "No Barcode Type Selected");
            return;
        }

        if (SpecifyTypes_RadioButton.Checked)
        {
            // The mask is rebuilt from the ticked boxes, starting from Unknown, rather than
            // trusting the running value kept by the handlers.
            _barcodeTypes = BarcodeTypeFlags.Unknown;

            foreach (CheckBox checkBox in _barcodeCheckboxes)
            {
                if (checkBox.Checked)
                {
                    _barcodeTypes |= (BarcodeTypeFlags)checkBox.Tag!;
                }
            }
        }
        else if (None_RadioButton.Checked)
        {
            _barcodeTypes = BarcodeTypeFlags.NonePageBreakWithoutIndex;
        }
        else if (NoneFixedPageCount_RadioButton.Checked)
        {
            _barcodeTypes = BarcodeTypeFlags.NonePageBreakFixedCount;
        }
        else if (NoneSeparatorPages_RadioButton.Checked)
        {
            _barcodeTypes = BarcodeTypeFlags.NonePageBreakForSeparatorPages;
        }
        else
        {
            // Reached when Unknown is chosen, or when no radio button is checked.
            _barcodeTypes = BarcodeTypeFlags.Unknown;
        }

        DialogResult = DialogResult.OK;
        Close();
    }

    private void Cancel_Button_Click(object? sender,
                                     EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void BarcodeType_RadioButton_CheckedChanged(object? sender,
                                                        EventArgs e)
    {
        // Switching radio buttons fires CheckedChanged on both the old and the new button; only
        // the newly checked one is acted on, and never during loading.
        if (sender is RadioButton radioButton
            && radioButton.Checked
            && !_isLoading)
        {
            RefreshCheckBoxStatuses();
            LoadBarcodeCheckBoxValues();
        }
    }

    private void BarcodeType_CheckBox_CheckedChanged(object? sender,
                                                     EventArgs e)
    {
        // Ignores ticks set by the code itself and any changes made while another mode is chosen,
        // since OK only reads the boxes in "specify" mode.
        if (_isLoading
            || !SpecifyTypes_RadioButton.Checked)
        {
            return;
        }

        if (sender is not CheckBox checkBox)
        {
            return;
        }

        // Moving from a special mode into specific types starts from Unknown so the OR below does
        // not mix in the special value.
        if (_barcodeTypes.IsNonBarcodeType())
        {
            _barcodeTypes = BarcodeTypeFlags.Unknown;
        }

        var type = (BarcodeTypeFlags)checkBox.Tag!;
        if (checkBox.Checked)
        {
            _barcodeTypes |= type;
            var previousBarcodeTypes = _barcodeTypes;

            if (type == BarcodeTypeFlags.TwoDimensionalBarcode)
            {
                // Ticking 2D, 1D or PDF417 masks the result with its matching "AllBarcodesExcept"
                // constant, which can drop bits that are already set.
                _barcodeTypes &= BarcodeTypeFlags.AllBarcodesExcept1D;
            }
            else if (type == BarcodeTypeFlags.OneDimensionalBarcode)
            {
                _barcodeTypes &= BarcodeTypeFlags.AllBarcodesExcept2D;
            }
            else if (type == BarcodeTypeFlags.PDF417)
            {
                _barcodeTypes &= BarcodeTypeFlags.AllBarcodesExceptPDF417;
            }

            // A change means bits were removed, so the boxes for the other two of these three
            // types are unticked to match the mask.
            if (previousBarcodeTypes != _barcodeTypes)
            {
                // Without this flag each uncheck would re-enter this handler and clear that type's
                // bits again through the else branch.
                _isLoading = true;

                if (type != BarcodeTypeFlags.TwoDimensionalBarcode)
                {
                    UncheckBarcodeType(BarcodeTypeFlags.TwoDimensionalBarcode);
                }
                if (type != BarcodeTypeFlags.OneDimensionalBarcode)
                {
                    UncheckBarcodeType(BarcodeTypeFlags.OneDimensionalBarcode);
                }
                if (type != BarcodeTypeFlags.PDF417)
                {
                    UncheckBarcodeType(BarcodeTypeFlags.PDF417);
                }

                _isLoading = false;
            }
        }
        else
        {
            // Unticking clears only this type's bits and leaves the others.
            _barcodeTypes &= ~type;
        }
    }

    private void UncheckBarcodeType(BarcodeTypeFlags barcode_type)
    {
        // Found by Tag; nothing happens if that type has no checkbox or its box is already clear.
        CheckBox? checkBox = _barcodeCheckboxes.FirstOrDefault(c => (BarcodeTypeFlags)c.Tag! == barcode_type);
        if (checkBox is not null && checkBox.Checked)
        {
            checkBox.Checked = false;
        }
    }
}
