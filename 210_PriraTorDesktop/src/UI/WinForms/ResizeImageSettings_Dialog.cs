/*
 * Runs a modal dialog where the user chooses how an image is resized (by percentage or absolute
 * units, to a paper size, or not at all) and whether its resolution is rescaled. ShowDialog hands
 * SetupForm to the base dialog call as a callback. SetupForm clones the incoming settings, fills
 * the controls and records the original image size and dpi. OK_Button_Click later writes the
 * controls back into that clone through CollectAndValidateSettings. The shared _updatingValues
 * flag marks changes the code makes to controls itself, so the guarded handlers ignore them.
 * Width/height and horizontal/vertical dpi can each be linked, so that the second value follows
 * the first through a stored ratio.
 */
using PriraTor.Core.Common;
using PriraTor.Desktop.Common;
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms
{
    internal class ResizeImageSettings_Dialog : FenveTia
    {
        /// <summary>
        /// The original image size in pixels as passed in. ChangeResizeMode converts these to
        /// pixels, inches or millimetres using the original resolutions.
        /// </summary>
        private decimal _originalWidthValue;
        private decimal _originalHeightValue;
        /// <summary>
        /// The image's original dpi. It is the divisor for the inch and millimetre conversions, and
        /// the value shown in the resolution boxes when rescaling is off.
        /// </summary>
        private int _originalHorizontalResolution;
        private int _originalVerticalResolution;
        private ResizeSettings _resizeSettings;
        /// <summary>
        /// The unit the width/height boxes currently hold. It can differ from the combo text: in
        /// paper-size mode the combo still reads Percentage.
        /// </summary>
        private ResizeUnits _resizeMode;
        /// <summary>
        /// While true, every handler that checks it returns without acting. Code that changes
        /// controls itself sets it around those changes, so that, for example, the height set from
        /// the width handler does not go on to recompute the ratio.
        /// </summary>
        private bool _updatingValues;
        /// <summary>
        /// The last percentage values, saved when leaving Percentage mode and restored on return.
        /// They start at 100, so switching from no resizing gives 100%.
        /// </summary>
        private decimal _savedWidthValue = 100;
        private decimal _savedHeightValue = 100;
        /// <summary>
        /// When linked, height follows width as width / _dimensionsAspectRatio; for example, ratio
        /// 2 and width 300 give height 150.
        /// </summary>
        private bool _dimensionsLinked = true;
        private decimal _dimensionsAspectRatio = 1.0M;
        /// <summary>
        /// The same linking for dpi: vertical = horizontal / _resolutionAspectRatio. SetupForm sets
        /// the flag but not the ratio, so the ratio stays at 1.0 until the vertical handler
        /// recomputes it.
        /// </summary>
        private bool _resolutionLinked = true;
        private decimal _resolutionAspectRatio = 1.0M;

        // Use this value to specify a measurement that will only be used
        // if stored in the settings (it is never used as an actual measurement)
        public const int SETTINGS_ONLY_PLACEHOLDER = -1;

        /// <summary>
        /// Upper bounds given to the up-down controls: 2000 for percentages, and 100000 for pixels,
        /// inches, millimetres and dpi.
        /// </summary>
        private const int MAX_PERCENTAGE_RESIZE = 2000;
        private const int MAX_ABSOLUTE_RESIZE = 100000;

        /// <summary>
        /// Display texts for the mode combo. ResizeUnitsFromResizeMode maps them back to units, so
        /// both places must stay in step.
        /// </summary>
        private const string RESIZE_SIZE_PERCENTAGE = "Percentage";
        private const string RESIZE_SIZE_PIXELS = "Pixels";
        private const string RESIZE_SIZE_INCHES = "Inches";
        private const string RESIZE_SIZE_MILLIMETRES = "Millimetres";

        public ResizeImageSettings_Dialog(AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();
        }


        /// <summary>
        /// Shows the dialog, returns the chosen size options if the user selected OK; otherwise null
        /// </summary>
        public ResizeSettings ShowDialog(IWin32Window owner, decimal image_width, decimal image_height, int horizontal_resolution, int vertical_resolution, ResizeSettings resize_settings)
        {
            // SetupForm is handed to the base call as a callback rather than run here; the third
            // argument is null.
            ShowOIDialog(owner: owner,
                                                                () => SetupForm(image_width: image_width, image_height: image_height, horizontal_resolution: horizontal_resolution, vertical_resolution: vertical_resolution, resize_settings: resize_settings),
                                                                null);

            // Only an OK result yields the edited clone; any other result returns null.
            if (_dialogResult != DialogResult.OK)
                return null;

            return _resizeSettings;
        }
        #region Private methods


        /// <summary>
        /// Swaps each SETTINGS_ONLY_PLACEHOLDER (-1) for an A4 page at 300 dpi, so the unit
        /// conversions have real numbers. Width: 210 × 300 / 25.4 ≈ 2480.3 pixels; height: 297 ×
        /// 300 / 25.4 ≈ 3507.9 pixels.
        /// </summary>
        private void ReplacePlaceholdersWithDefaultValues()
        {
            // Resolve measurements that have the special value for "only use the stored measurement" with some sensible values.
            
            const int DEFAULT_RESOLUTION_DPI = 300;

            const int A4WidthMM = 210;
            const int A4HeightMM = 297;

            const decimal MM_PER_INCH = (decimal)25.4;

            if (_originalWidthValue == SETTINGS_ONLY_PLACEHOLDER)
                _originalWidthValue = A4WidthMM * (DEFAULT_RESOLUTION_DPI / MM_PER_INCH);   // This is unlikely

            if (_originalHeightValue == SETTINGS_ONLY_PLACEHOLDER)
                _originalHeightValue = A4HeightMM * (DEFAULT_RESOLUTION_DPI / MM_PER_INCH);  // Also unlikely

            if (_originalHorizontalResolution == SETTINGS_ONLY_PLACEHOLDER)
                _originalHorizontalResolution = DEFAULT_RESOLUTION_DPI;

            if (_originalVerticalResolution == SETTINGS_ONLY_PLACEHOLDER)
                _originalVerticalResolution = DEFAULT_RESOLUTION_DPI;
        }

        /// <summary>The resize_settings could be empty/default because it's a new step, and 
        /// if so we want to change the default mode to a percentage of 100% with the
        /// aspect ratio locked.</summary>
        private void SetInitialResizeMode()
        {
        	// All four fields must be at their defaults. If any one is set (for example RescaleDpi
        	// alone), nothing changes and ResizeMode can stay None, which SetupForm shows with the
        	// size box unticked.
        	if (_resizeSettings.ResizeMode == ResizeUnits.None &&
                _resizeSettings.ResizeWidth == 0 &&
                _resizeSettings.ResizeHeight == 0 &&
                !_resizeSettings.RescaleDpi)
            {
                _resizeSettings.ResizeMode = ResizeUnits.Percentage;
                _resizeSettings.ResizeWidth = 100;
                _resizeSettings.ResizeHeight = 100;
                _resizeSettings.ResizeLockRatio = true;
            }
        }


        /// <summary>
        /// Returns true even when an exception was caught and logged; controls set before the
        /// failure keep their values. EnableDisableControls and clearing _updatingValues still run
        /// after the try.
        /// </summary>
        private bool SetupForm(decimal image_width, decimal image_height, int horizontal_resolution, int vertical_resolution, ResizeSettings resize_settings)
        {
            try
            {
                // We work on a copy of the settings until the user clicks OK
                _resizeSettings = resize_settings.DeepClone();

                _originalWidthValue = image_width;
                _originalHeightValue = image_height;
                _originalHorizontalResolution = horizontal_resolution;
                _originalVerticalResolution = vertical_resolution;

                // Must run before _resizeMode is read, so a blank step starts in Percentage at
                // 100%.
                SetInitialResizeMode();

                // The initial resize mode is set after overriding the empty defaults
                // with something useful
                _resizeMode = _resizeSettings.ResizeMode;

                // Runs after the passed-in values are stored, so any -1 among them is replaced
                // before the resolution boxes are filled.
                ReplacePlaceholdersWithDefaultValues();

                // From here to the end of the method, the guarded handlers ignore every control
                // change, including the combo Text and up-down Value assignments below.
                _updatingValues = true;

                // We need to load before we can set them
                LoadComboBoxes();

                // We only need to set maxima/minima on these - the others are
                // set by calling SetUpDownMode()
                HorizontalResolution_UpDown.Minimum = 0;
                VerticalResolution_UpDown.Minimum = 0;
                HorizontalResolution_UpDown.Maximum = MAX_ABSOLUTE_RESIZE;
                VerticalResolution_UpDown.Maximum = MAX_ABSOLUTE_RESIZE;

                // Defaults set before the switch; the None and PaperSize cases override them.
                ImageSize_CheckBox.Checked = true;
                PaperSize_CheckBox.Checked = false;

                // The lock flag is restored here, and _dimensionsAspectRatio is taken from the
                // loaded width and height once they are set below.
                _dimensionsLinked = _resizeSettings.ResizeLockRatio;
                SetLinkImage(SizeLinked_PictureBox, _dimensionsLinked);

                // Set the 'mode' of the width/height ranges according to the resizing mode
                switch (_resizeMode)
                {
                    // None survives SetInitialResizeMode only when some other field is set. The
                    // boxes are prepared for percentages, and ticking Image dimensions later moves
                    // from None to Percentage.
                    case ResizeUnits.None:
                        SetUpDownMode(Width_UpDown, ResizeUnits.Percentage);
                        SetUpDownMode(Height_UpDown, ResizeUnits.Percentage);

                        ImageSize_CheckBox.Checked = false;
                        ResizeMode_ComboBox.Text = RESIZE_SIZE_PERCENTAGE;
                        break;

                    case ResizeUnits.Percentage:
                        SetUpDownMode(Width_UpDown, ResizeUnits.Percentage);
                        SetUpDownMode(Height_UpDown, ResizeUnits.Percentage);

                        ResizeMode_ComboBox.Text = RESIZE_SIZE_PERCENTAGE;
                        break;

                    case ResizeUnits.Pixels:
                        SetUpDownMode(Width_UpDown, ResizeUnits.Pixels);
                        SetUpDownMode(Height_UpDown, ResizeUnits.Pixels);

                        ResizeMode_ComboBox.Text = RESIZE_SIZE_PIXELS;
                        break;

                    case ResizeUnits.Inches:
                        SetUpDownMode(Width_UpDown, ResizeUnits.Inches);
                        SetUpDownMode(Height_UpDown, ResizeUnits.Inches);

                        ResizeMode_ComboBox.Text = RESIZE_SIZE_INCHES;
                        break;

                    case ResizeUnits.Millimetres:
                        SetUpDownMode(Width_UpDown, ResizeUnits.Millimetres);
                        SetUpDownMode(Height_UpDown, ResizeUnits.Millimetres);

                        ResizeMode_ComboBox.Text = RESIZE_SIZE_MILLIMETRES;
                        break;

                    // The mode stays PaperSize while the combo reads Percentage. Ticking Image
                    // dimensions later converts from PaperSize to the combo's unit, which in
                    // Percentage restores the saved values.
                    case ResizeUnits.PaperSize:
                        ImageSize_CheckBox.Checked = false;
                        PaperSize_CheckBox.Checked = true;

                        // Set to something just to stop the form going wrong
                        SetUpDownMode(Width_UpDown, ResizeUnits.Pixels);
                        SetUpDownMode(Height_UpDown, ResizeUnits.Pixels);

                        ResizeMode_ComboBox.Text = RESIZE_SIZE_PERCENTAGE;

                        break;
                }

                // Values are assigned after SetUpDownMode so they are checked against the new
                // range. NumericUpDown throws for a value outside Minimum..Maximum, and the catch
                // below would log that.
                Width_UpDown.Value = _resizeSettings.ResizeWidth;
                Height_UpDown.Value = _resizeSettings.ResizeHeight;
                // The ratio is taken only when both values are non-zero; for example, 200 and 100
                // give 2. Otherwise the previous ratio (1.0 at first) remains.
                if (Width_UpDown.Value != 0 && Height_UpDown.Value != 0)
                    _dimensionsAspectRatio = Width_UpDown.Value / Height_UpDown.Value;

                // Select the right paper size, which is just for the Paper Size mode, but we always need to fill it in,
                if (_resizeSettings.PaperSize != PaperSizes.None)
                {
                    // The name from the paper table may not match a combo entry, so the nickname
                    // from ApplicationConstants is tried instead.
                    string paper_name = StandardPaperSizes.GetSupportedPaperDetails(_resizeSettings.PaperSize).PaperName;
                    _logger.LogDebug($"Paper name is {paper_name}");

                    if (!PaperSize_ComboBox.Items.Contains(paper_name))
                    {
                        paper_name = ApplicationConstants.GetPaperSizeNickname(paper_name);

                        _logger.LogDebug($"Paper name is now {paper_name}");
                    }

                    PaperSize_ComboBox.Text = paper_name;
                }
                else
                    PaperSize_ComboBox.Text = "A4";


                // The resolution boxes show, in order of preference: the stored rescale dpi if
                // rescaling is on; otherwise the image's own dpi if both are non-negative;
                // otherwise 300. Placeholders already became 300 above, so only other negative
                // values reach the last branch.
                Resolution_CheckBox.Checked = _resizeSettings.RescaleDpi;
                if (Resolution_CheckBox.Checked)
                {
                    HorizontalResolution_UpDown.Value = _resizeSettings.RescaleDpiHorizontal;
                    VerticalResolution_UpDown.Value = _resizeSettings.RescaleDpiVertical;
                }
                else if (_originalHorizontalResolution >= 0 && _originalVerticalResolution >= 0)
                {
                    HorizontalResolution_UpDown.Value = _originalHorizontalResolution;
                    VerticalResolution_UpDown.Value = _originalVerticalResolution;
                }
                else
                {
                    // Default to 300dpi
                    HorizontalResolution_UpDown.Value = 300;
                    VerticalResolution_UpDown.Value = 300;
                }

                // Linked only when both boxes hold the same value: 300/300 starts linked, 300/600
                // starts unlinked.
                _resolutionLinked = HorizontalResolution_UpDown.Value == VerticalResolution_UpDown.Value;

                SetLinkImage(ResolutionLinked_PictureBox, _resolutionLinked);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            // Runs outside the try, so the panels match the checkboxes even after a logged
            // failure.
            EnableDisableControls();
            _updatingValues = false;

            return true;
        }


        /// <summary>
        /// Expects _updatingValues to be true. Clearing and refilling the combos can change the
        /// selection, and the guarded handlers would otherwise switch the resize mode mid-setup. A
        /// false flag is only logged; the lists are still rebuilt.
        /// </summary>
        private void LoadComboBoxes()
        {
            if (!_updatingValues)
                _logger.LogError("LoadComboBoxes - _updatingValues needs to be true for this to run properly");

            try
            {
                // Replaces the two items added in InitializeComponent with all four unit texts.
                ResizeMode_ComboBox.Items.Clear();

                ResizeMode_ComboBox.Items.Add(RESIZE_SIZE_PERCENTAGE);
                ResizeMode_ComboBox.Items.Add(RESIZE_SIZE_PIXELS);
                ResizeMode_ComboBox.Items.Add(RESIZE_SIZE_INCHES);
                ResizeMode_ComboBox.Items.Add(RESIZE_SIZE_MILLIMETRES);

                // Note that Auto actually means use full sheet size
                FormUtil.FillComboBox(PaperSize_ComboBox, ApplicationConstants.PAPER_SIZE_OPTIONS, true, false);
                PaperSize_ComboBox.Items.Remove("Auto");
                PaperSize_ComboBox.Items.Remove("Custom");
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }


        /// <summary>
        /// Sets range and precision per unit. Percentage and None get 0–2000 in whole numbers;
        /// Pixels and Millimetres get 0–100000 in whole numbers; Inches gets 0–100000 with two
        /// decimals. Any other mode, such as PaperSize, only resets Minimum and keeps the previous
        /// range.
        /// </summary>
        private void SetUpDownMode(NumericUpDown updown, ResizeUnits mode)
        {
            // A minimum of zero is always reasonable
            updown.Minimum = 0;

            switch (mode)
            {
                case ResizeUnits.None:
                case ResizeUnits.Percentage:
                    updown.DecimalPlaces = 0;
                    updown.Maximum = MAX_PERCENTAGE_RESIZE;
                    break;

                case ResizeUnits.Pixels:
                case ResizeUnits.Millimetres:
                    updown.DecimalPlaces = 0;
                    updown.Maximum = MAX_ABSOLUTE_RESIZE;
                    break;

                case ResizeUnits.Inches:
                    updown.DecimalPlaces = 2;
                    updown.Maximum = MAX_ABSOLUTE_RESIZE;
                    break;
            }
        }


        /// <summary>
        /// Loads the Link or UnLink bitmap from the embedded resources on every call and replaces
        /// the box's image with it.
        /// </summary>
        private void SetLinkImage(PictureBox target_picture_box, bool link_status)
        {
            if (link_status)
                target_picture_box.Image = Image.FromStream(ResourceLoader.GetResourceStream("PriraTor.Desktop.Resources.Bitmaps.Link.png"));
            else
                target_picture_box.Image = Image.FromStream(ResourceLoader.GetResourceStream("PriraTor.Desktop.Resources.Bitmaps.UnLink.png"));
        }


        /// <summary>
        /// Recomputes every enabled state from the three checkboxes and the two link flags; each
        /// handler calls it last. The dependent box (height, vertical dpi) is disabled while linked
        /// because its value is computed. A link icon is disabled while either of its values is
        /// zero, since no ratio can be formed from a zero.
        /// </summary>
        private void EnableDisableControls()
        {
            ImageSize_TableLayoutPanel.Enabled = ImageSize_CheckBox.Checked;
            PaperSize_TableLayoutPanel.Enabled = PaperSize_CheckBox.Checked;
            Resolution_TableLayoutPanel.Enabled = Resolution_CheckBox.Checked;

            Height_UpDown.Enabled = !_dimensionsLinked;
            VerticalResolution_UpDown.Enabled = !_resolutionLinked;

            SetLinkImage(SizeLinked_PictureBox, _dimensionsLinked);
            SizeLinked_PictureBox.Enabled = Width_UpDown.Value != 0 && Height_UpDown.Value != 0;

            SetLinkImage(ResolutionLinked_PictureBox, _resolutionLinked);
            ResolutionLinked_PictureBox.Enabled = HorizontalResolution_UpDown.Value != 0 && VerticalResolution_UpDown.Value != 0;
        }


        /// <summary>
        /// Writes the controls into _resizeSettings. It returns false if a value is negative and
        /// focuses that control, so OK leaves the dialog open. The size block picks one of three
        /// modes by checkbox priority: image dimensions, then paper size, then no resizing. Fields
        /// are written even when validation fails.
        /// </summary>
        private bool CollectAndValidateSettings()
        {
            bool are_settings_valid = true;

            // Size/paper size options

            // I don't think we need to do any validation in this first block - the min/max values have already been applied
            if (ImageSize_CheckBox.Checked)
            {
                if (Width_UpDown.Value < 0)
                {
                    _logger.LogWarning("Width value must be 0 or greater");
                    Width_UpDown.Focus();
                    are_settings_valid = false;
                }
                else if (Height_UpDown.Value < 0)
                {
                    _logger.LogWarning("Height value must be 0 or greater");
                    Height_UpDown.Focus();
                    are_settings_valid = false;
                }

                // _resizeMode, not the combo text, decides the stored unit, so the saved numbers
                // match the unit the boxes were last converted to.
                _resizeSettings.ResizeMode = _resizeMode;
                _resizeSettings.ResizeWidth = Width_UpDown.Value;
                _resizeSettings.ResizeHeight = Height_UpDown.Value;
                _resizeSettings.ResizeLockRatio = _dimensionsLinked;
            }
            else if (PaperSize_CheckBox.Checked)
            {
                // Width, height and the lock flag keep whatever they held before; only the mode
                // and paper change.
                _resizeSettings.ResizeMode = ResizeUnits.PaperSize;
                _resizeSettings.PaperSize = StandardPaperSizes.GetPaperSizeFromName(PaperSize_ComboBox.Text);
            }
            else
            {
                _resizeSettings.ResizeMode = ResizeUnits.None;
                _resizeSettings.ResizeWidth = 0;
                _resizeSettings.ResizeHeight = 0;
                _resizeSettings.ResizeLockRatio = true;
                _resizeSettings.PaperSize = PaperSizes.None;
            }
            // Resolution options

            if (are_settings_valid && Resolution_CheckBox.Checked)
            {
                // Note that we don't apply any min/max to the resolution settings, so apply min checks here
                if (HorizontalResolution_UpDown.Value < 0)
                {
                    _logger.LogWarning("Horizontal Resolution value must be 0 or greater");
                    HorizontalResolution_UpDown.Focus();
                    are_settings_valid = false;
                }
                else if (VerticalResolution_UpDown.Value < 0)
                {
                    _logger.LogWarning("Vertical Resolution value must be 0 or greater");
                    VerticalResolution_UpDown.Focus();
                    are_settings_valid = false;
                }

                // The cast truncates toward zero, so 299.7 dpi is stored as 299. These are written
                // only when earlier checks passed and the box is ticked; otherwise the stored dpi
                // values are left as they were.
                _resizeSettings.RescaleDpiHorizontal = (int)HorizontalResolution_UpDown.Value;
                _resizeSettings.RescaleDpiVertical = (int)VerticalResolution_UpDown.Value;
            }
            // Written in every case, so unticking Resolution turns rescaling off while keeping the
            // old dpi numbers.
            _resizeSettings.RescaleDpi = Resolution_CheckBox.Checked;

            return are_settings_valid;
        }


        /// <summary>Deals with the changes when we're changing the resize mode - only fields 
        /// that use the width/height range need to change type</summary>
        private void ChangeResizeMode(ResizeUnits from_mode, ResizeUnits to_mode)
        {
            // Save the settings
            if (from_mode == ResizeUnits.Percentage)
            {
                // Only percentages are remembered. Leaving Pixels, Inches or Millimetres discards
                // the typed values, because each absolute mode is refilled from the original
                // image.
                _savedWidthValue = Width_UpDown.Value;
                _savedHeightValue = Height_UpDown.Value;
            }

            // Absolute modes are recomputed from the original pixels and dpi: for example, 2400 px
            // at 300 dpi gives 8 inches, and 8 × 25.4 = 203.2 mm, shown with no decimals. These
            // assignments run with _updatingValues false, so the ValueChanged handlers fire. With
            // the link on, setting the width first rewrites the height from the old ratio; the
            // explicit height assignment then replaces it, so the ratio ends up matching the new
            // pair.
            switch (to_mode)
            {
                case ResizeUnits.Percentage:
                    SetUpDownMode(Width_UpDown, ResizeUnits.Percentage);
                    SetUpDownMode(Height_UpDown, ResizeUnits.Percentage);

                    Width_UpDown.Value = _savedWidthValue;
                    Height_UpDown.Value = _savedHeightValue;
                    break;

                case ResizeUnits.Pixels:
                    SetUpDownMode(Width_UpDown, ResizeUnits.Pixels);
                    SetUpDownMode(Height_UpDown, ResizeUnits.Pixels);

                    Width_UpDown.Value = _originalWidthValue;
                    Height_UpDown.Value = _originalHeightValue;
                    break;

                case ResizeUnits.Inches:
                    SetUpDownMode(Width_UpDown, ResizeUnits.Inches);
                    SetUpDownMode(Height_UpDown, ResizeUnits.Inches);

                    Width_UpDown.Value = _originalWidthValue / _originalHorizontalResolution;
                    Height_UpDown.Value = _originalHeightValue / _originalVerticalResolution;
                    break;

                case ResizeUnits.Millimetres:
                    SetUpDownMode(Width_UpDown, ResizeUnits.Millimetres);
                    SetUpDownMode(Height_UpDown, ResizeUnits.Millimetres);

                    Width_UpDown.Value = _originalWidthValue / _originalHorizontalResolution * (decimal)25.4;
                    Height_UpDown.Value = _originalHeightValue / _originalVerticalResolution * (decimal)25.4;
                    break;

                case ResizeUnits.PaperSize:
                    // We don't touch any values in this mode
                    break;
            }

            // Recorded last, so the next switch saves from and converts out of this mode.
            _resizeMode = to_mode;
        }



        /// <summary>
        /// Unknown or empty text maps to None.
        /// </summary>
        private ResizeUnits ResizeUnitsFromResizeMode(string resize_mode)
        {
            switch (resize_mode)
            {
                case RESIZE_SIZE_PERCENTAGE:
                    return ResizeUnits.Percentage;
                case RESIZE_SIZE_PIXELS:
                    return ResizeUnits.Pixels;
                case RESIZE_SIZE_INCHES:
                    return ResizeUnits.Inches;
                case RESIZE_SIZE_MILLIMETRES:
                    return ResizeUnits.Millimetres;
                default:
                    return ResizeUnits.None;
            }
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Ticking restores a usable unit: from None it goes to Percentage, restoring the saved
        /// values; from any other mode, including PaperSize, it converts to the unit named in the
        /// combo. Paper size is then unticked under the guard so its handler does nothing.
        /// Unticking leaves _resizeMode as it is, because CollectAndValidateSettings goes by the
        /// checkboxes.
        /// </summary>
        private void ImageSize_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_updatingValues)
            {
                if (ImageSize_CheckBox.Checked)
                {
                    // We need to switch off Paper Size if it's on and select a sensible size
                    // mode from the combobox (if paper size hasn't been selected, then what's
                    // represented in the combobox won't have changed)

                    if (_resizeMode == ResizeUnits.None)
                        ChangeResizeMode(ResizeUnits.None, ResizeUnits.Percentage);
                    else
                        ChangeResizeMode(_resizeMode, ResizeUnitsFromResizeMode(ResizeMode_ComboBox.Text));

                    _updatingValues = true;
                    PaperSize_CheckBox.Checked = false;
                    _updatingValues = false;
                }

                EnableDisableControls();
            }
        }


        /// <summary>
        /// Ticking paper size unticks image dimensions under the guard, so that handler does not
        /// run ChangeResizeMode, and marks the mode as PaperSize. With both boxes unticked, OK
        /// stores no resizing.
        /// </summary>
        private void PaperSize_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_updatingValues)
            {
                if (PaperSize_CheckBox.Checked)
                {
                    _updatingValues = true;
                    ImageSize_CheckBox.Checked = false;
                    _resizeMode = ResizeUnits.PaperSize;
                    _updatingValues = false;
                }

                EnableDisableControls();
            }
        }


        /// <summary>
        /// Not guarded by _updatingValues; it only refreshes enabled states.
        /// </summary>
        private void Resolution_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableControls();
        }


        private void ResizeMode_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_updatingValues)
            {
                ChangeResizeMode(_resizeMode, ResizeUnitsFromResizeMode(ResizeMode_ComboBox.Text));
            }
        }


        /// <summary>
        /// Toggles the lock without touching the ratio, so relinking keeps the ratio last computed
        /// by the height handler.
        /// </summary>
        private void SizeLinked_PictureBox_Click(object sender, EventArgs e)
        {
            _dimensionsLinked = !_dimensionsLinked;
            EnableDisableControls();
        }


        private void ResolutionLinked_PictureBox_Click(object sender, EventArgs e)
        {
            _resolutionLinked = !_resolutionLinked;
            EnableDisableControls();
        }


        /// <summary>
        /// A zero in either box drops the link until the user clicks the icon again, which
        /// EnableDisableControls allows only once both values are non-zero.
        /// </summary>
        private void Width_UpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!_updatingValues)
            {
                // If either of these values is 0, we don't want to be linked any more, since it 
                // would just result in both values being the same to that point
                if (Width_UpDown.Value == 0 || Height_UpDown.Value == 0)
                    _dimensionsLinked = false;

                if (_dimensionsLinked)
                {
                    _updatingValues = true;
                    // Note that _dimensionsAspectRatio is copied from the current ratio, thus the following statement
                    // doesn't modify the ratio and also is probably the best way of doing this calculation
                    Height_UpDown.Value = (Width_UpDown.Value) / _dimensionsAspectRatio;
                    _updatingValues = false;
                }

                EnableDisableControls();
            }
        }


        /// <summary>
        /// Recomputes the ratio on every unguarded change, so edits made while unlinked set the
        /// ratio used after relinking. For example, 200 × 100 with the height changed to 50 gives
        /// ratio 4; width 400 then yields height 100.
        /// </summary>
        private void Height_UpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!_updatingValues)
            {
                if (Width_UpDown.Value == 0 || Height_UpDown.Value == 0)
                    _dimensionsLinked = false;
                else
                    _dimensionsAspectRatio = (Width_UpDown.Value) / Height_UpDown.Value;

                EnableDisableControls();
            }
        }


        /// <summary>
        /// Same scheme as the width handler, applied to dpi. A zero ratio is only logged, and the
        /// vertical value is left unchanged.
        /// </summary>
        private void HorizontalResolution_UpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!_updatingValues)
            {
                // If either of these values is 0, we don't want to be linked any more, since it 
                // would just result in both values being the same to that point
                if (HorizontalResolution_UpDown.Value == 0 || VerticalResolution_UpDown.Value == 0)
                    _resolutionLinked = false;

                if (_resolutionLinked)
                {
                    _updatingValues = true;
                    // Note that _resolutionAspectRatio is copied from the current ratio, thus the following statement
                    // doesn't modify the ratio and also is probably the best way of doing this calculation
                    if (_resolutionAspectRatio != 0)
                    {
                        VerticalResolution_UpDown.Value = HorizontalResolution_UpDown.Value / _resolutionAspectRatio;
                    }
                    else
                    {
                        _logger.LogWarning("Resolution aspect ratio is zero");
                    }
                    _updatingValues = false;
                }

                EnableDisableControls();
            }
        }


        /// <summary>
        /// Keeps _resolutionAspectRatio equal to horizontal / vertical whenever both are non-zero;
        /// for example, 600 / 300 gives 2.
        /// </summary>
        private void VerticalResolution_UpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!_updatingValues)
            {
                if (HorizontalResolution_UpDown.Value == 0 || VerticalResolution_UpDown.Value == 0)
                    _resolutionLinked = false;
                else
                    _resolutionAspectRatio = (HorizontalResolution_UpDown.Value) / VerticalResolution_UpDown.Value;

                EnableDisableControls();
            }
        }


        /// <summary>
        /// Stays open when validation fails. Cancel needs no handler, because InitializeComponent
        /// sets its DialogResult and makes it the form's CancelButton.
        /// </summary>
        private void OK_Button_Click(object sender, EventArgs e)
        {
            if (CollectAndValidateSettings())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
        #endregion

        #region Designer

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox Size_GroupBox;
        private System.Windows.Forms.TableLayoutPanel ResizeOptions_TtableLayoutPanel;
        private System.Windows.Forms.GroupBox Custom_GroupBox;
        private System.Windows.Forms.GroupBox Predefined_GroupBox;
        private System.Windows.Forms.TableLayoutPanel PaperSize_TableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel ImageSize_TableLayoutPanel;
        private System.Windows.Forms.Label Width_Label;
        private System.Windows.Forms.Label Height_Label;
        private System.Windows.Forms.NumericUpDown Width_UpDown;
        private System.Windows.Forms.NumericUpDown Height_UpDown;
        private System.Windows.Forms.PictureBox SizeLinked_PictureBox;
        private System.Windows.Forms.ComboBox ResizeMode_ComboBox;
        private System.Windows.Forms.Label SelectSize_Label;
        private System.Windows.Forms.ComboBox PaperSize_ComboBox;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.GroupBox Resolution_GroupBox;
        private System.Windows.Forms.TableLayoutPanel Resolution_TableLayoutPanel;
        private System.Windows.Forms.Label HorizontalResolution_Label;
        private System.Windows.Forms.Label VerticalResolution_Label;
        private System.Windows.Forms.NumericUpDown HorizontalResolution_UpDown;
        private System.Windows.Forms.NumericUpDown VerticalResolution_UpDown;
        private System.Windows.Forms.PictureBox ResolutionLinked_PictureBox;
        private System.Windows.Forms.CheckBox PaperSize_CheckBox;
        private System.Windows.Forms.CheckBox ImageSize_CheckBox;
        private System.Windows.Forms.CheckBox Resolution_CheckBox;
        private System.Windows.Forms.Label DpiH_Label;
        private System.Windows.Forms.Label DpiV_Label;
        private System.Windows.Forms.ToolTip _toolTip;

        /// <summary>
        /// Disposes the components container, which owns the tooltip, before the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, sets their initial look and wires the handlers. The starting values
        /// (100 in every up-down, two mode items, Image dimensions ticked, paper and resolution
        /// panels disabled) are overwritten or re-derived in SetupForm. Until then the up-downs
        /// keep NumericUpDown's default Maximum of 100, which is why SetupForm widens the ranges
        /// before assigning values.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResizeImageSettings_Dialog));
            this.Size_GroupBox = new System.Windows.Forms.GroupBox();
            this.ResizeOptions_TtableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Predefined_GroupBox = new System.Windows.Forms.GroupBox();
            this.PaperSize_CheckBox = new System.Windows.Forms.CheckBox();
            this.PaperSize_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SelectSize_Label = new System.Windows.Forms.Label();
            this.PaperSize_ComboBox = new System.Windows.Forms.ComboBox();
            this.Custom_GroupBox = new System.Windows.Forms.GroupBox();
            this.ImageSize_CheckBox = new System.Windows.Forms.CheckBox();
            this.ImageSize_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Width_Label = new System.Windows.Forms.Label();
            this.Height_Label = new System.Windows.Forms.Label();
            this.Width_UpDown = new System.Windows.Forms.NumericUpDown();
            this.Height_UpDown = new System.Windows.Forms.NumericUpDown();
            this.SizeLinked_PictureBox = new System.Windows.Forms.PictureBox();
            this.ResizeMode_ComboBox = new System.Windows.Forms.ComboBox();
            this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OK_Button = new System.Windows.Forms.Button();
            this.Resolution_GroupBox = new System.Windows.Forms.GroupBox();
            this.Resolution_CheckBox = new System.Windows.Forms.CheckBox();
            this.Resolution_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.HorizontalResolution_Label = new System.Windows.Forms.Label();
            this.VerticalResolution_Label = new System.Windows.Forms.Label();
            this.HorizontalResolution_UpDown = new System.Windows.Forms.NumericUpDown();
            this.VerticalResolution_UpDown = new System.Windows.Forms.NumericUpDown();
            this.ResolutionLinked_PictureBox = new System.Windows.Forms.PictureBox();
            this.DpiH_Label = new System.Windows.Forms.Label();
            this.DpiV_Label = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.Size_GroupBox.SuspendLayout();
            this.ResizeOptions_TtableLayoutPanel.SuspendLayout();
            this.Predefined_GroupBox.SuspendLayout();
            this.PaperSize_TableLayoutPanel.SuspendLayout();
            this.Custom_GroupBox.SuspendLayout();
            this.ImageSize_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Width_UpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Height_UpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SizeLinked_PictureBox)).BeginInit();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.Resolution_GroupBox.SuspendLayout();
            this.Resolution_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HorizontalResolution_UpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VerticalResolution_UpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ResolutionLinked_PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // Size_GroupBox
            // 
            this.Size_GroupBox.Controls.Add(this.ResizeOptions_TtableLayoutPanel);
            this.Size_GroupBox.Location = new System.Drawing.Point(5, 12);
            this.Size_GroupBox.Name = "Size_GroupBox";
            this.Size_GroupBox.Size = new System.Drawing.Size(358, 204);
            this.Size_GroupBox.TabIndex = 0;
            this.Size_GroupBox.TabStop = false;
            this.Size_GroupBox.Text = "Size";
            // 
            // ResizeOptions_TtableLayoutPanel
            // 
            this.ResizeOptions_TtableLayoutPanel.ColumnCount = 1;
            this.ResizeOptions_TtableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ResizeOptions_TtableLayoutPanel.Controls.Add(this.Predefined_GroupBox, 0, 1);
            this.ResizeOptions_TtableLayoutPanel.Controls.Add(this.Custom_GroupBox, 0, 0);
            this.ResizeOptions_TtableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResizeOptions_TtableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.ResizeOptions_TtableLayoutPanel.Name = "ResizeOptions_TtableLayoutPanel";
            this.ResizeOptions_TtableLayoutPanel.RowCount = 4;
            this.ResizeOptions_TtableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ResizeOptions_TtableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ResizeOptions_TtableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ResizeOptions_TtableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.ResizeOptions_TtableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.ResizeOptions_TtableLayoutPanel.Size = new System.Drawing.Size(352, 184);
            this.ResizeOptions_TtableLayoutPanel.TabIndex = 0;
            // 
            // Predefined_GroupBox
            // 
            this.Predefined_GroupBox.Controls.Add(this.PaperSize_CheckBox);
            this.Predefined_GroupBox.Controls.Add(this.PaperSize_TableLayoutPanel);
            this.Predefined_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Predefined_GroupBox.Location = new System.Drawing.Point(3, 109);
            this.Predefined_GroupBox.Name = "Predefined_GroupBox";
            this.Predefined_GroupBox.Size = new System.Drawing.Size(346, 60);
            this.Predefined_GroupBox.TabIndex = 2;
            this.Predefined_GroupBox.TabStop = false;
            // 
            // PaperSize_CheckBox
            // 
            this.PaperSize_CheckBox.Location = new System.Drawing.Point(3, -2);
            this.PaperSize_CheckBox.Name = "PaperSize_CheckBox";
            this.PaperSize_CheckBox.Size = new System.Drawing.Size(113, 19);
            this.PaperSize_CheckBox.TabIndex = 0;
            this.PaperSize_CheckBox.Text = "Paper size";
            this._toolTip.SetToolTip(this.PaperSize_CheckBox, "Resize the image to a specific paper size");
            this.PaperSize_CheckBox.UseVisualStyleBackColor = true;
            this.PaperSize_CheckBox.CheckedChanged += new System.EventHandler(this.PaperSize_CheckBox_CheckedChanged);
            // 
            // PaperSize_TableLayoutPanel
            // 
            this.PaperSize_TableLayoutPanel.ColumnCount = 2;
            this.PaperSize_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.PaperSize_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.PaperSize_TableLayoutPanel.Controls.Add(this.SelectSize_Label, 0, 0);
            this.PaperSize_TableLayoutPanel.Controls.Add(this.PaperSize_ComboBox, 1, 0);
            this.PaperSize_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PaperSize_TableLayoutPanel.Enabled = false;
            this.PaperSize_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.PaperSize_TableLayoutPanel.Name = "PaperSize_TableLayoutPanel";
            this.PaperSize_TableLayoutPanel.RowCount = 2;
            this.PaperSize_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 75F));
            this.PaperSize_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.PaperSize_TableLayoutPanel.Size = new System.Drawing.Size(340, 40);
            this.PaperSize_TableLayoutPanel.TabIndex = 2;
            // 
            // SelectSize_Label
            // 
            this.SelectSize_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.SelectSize_Label.AutoSize = true;
            this.SelectSize_Label.Location = new System.Drawing.Point(26, 7);
            this.SelectSize_Label.Name = "SelectSize_Label";
            this.SelectSize_Label.Size = new System.Drawing.Size(71, 15);
            this.SelectSize_Label.TabIndex = 0;
            this.SelectSize_Label.Text = "Select Size:";
            // 
            // PaperSize_ComboBox
            // 
            this.PaperSize_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.PaperSize_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PaperSize_ComboBox.FormattingEnabled = true;
            this.PaperSize_ComboBox.Location = new System.Drawing.Point(103, 4);
            this.PaperSize_ComboBox.Name = "PaperSize_ComboBox";
            this.PaperSize_ComboBox.Size = new System.Drawing.Size(194, 23);
            this.PaperSize_ComboBox.Sorted = true;
            this.PaperSize_ComboBox.TabIndex = 0;
            // 
            // Custom_GroupBox
            // 
            this.Custom_GroupBox.Controls.Add(this.ImageSize_CheckBox);
            this.Custom_GroupBox.Controls.Add(this.ImageSize_TableLayoutPanel);
            this.Custom_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Custom_GroupBox.Location = new System.Drawing.Point(3, 3);
            this.Custom_GroupBox.Name = "Custom_GroupBox";
            this.Custom_GroupBox.Size = new System.Drawing.Size(346, 100);
            this.Custom_GroupBox.TabIndex = 1;
            this.Custom_GroupBox.TabStop = false;
            // 
            // ImageSize_CheckBox
            // 
            this.ImageSize_CheckBox.AutoSize = true;
            this.ImageSize_CheckBox.Checked = true;
            this.ImageSize_CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ImageSize_CheckBox.Location = new System.Drawing.Point(3, -2);
            this.ImageSize_CheckBox.Name = "ImageSize_CheckBox";
            this.ImageSize_CheckBox.Size = new System.Drawing.Size(128, 19);
            this.ImageSize_CheckBox.TabIndex = 0;
            this.ImageSize_CheckBox.Text = "Image dimensions";
            this._toolTip.SetToolTip(this.ImageSize_CheckBox, "Resize the image by a percentage or absolute measurements");
            this.ImageSize_CheckBox.UseVisualStyleBackColor = true;
            this.ImageSize_CheckBox.CheckedChanged += new System.EventHandler(this.ImageSize_CheckBox_CheckedChanged);
            // 
            // ImageSize_TableLayoutPanel
            // 
            this.ImageSize_TableLayoutPanel.ColumnCount = 4;
            this.ImageSize_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.ImageSize_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ImageSize_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ImageSize_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ImageSize_TableLayoutPanel.Controls.Add(this.Width_Label, 0, 0);
            this.ImageSize_TableLayoutPanel.Controls.Add(this.Height_Label, 0, 1);
            this.ImageSize_TableLayoutPanel.Controls.Add(this.Width_UpDown, 1, 0);
            this.ImageSize_TableLayoutPanel.Controls.Add(this.Height_UpDown, 1, 1);
            this.ImageSize_TableLayoutPanel.Controls.Add(this.SizeLinked_PictureBox, 2, 0);
            this.ImageSize_TableLayoutPanel.Controls.Add(this.ResizeMode_ComboBox, 3, 0);
            this.ImageSize_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ImageSize_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.ImageSize_TableLayoutPanel.Name = "ImageSize_TableLayoutPanel";
            this.ImageSize_TableLayoutPanel.RowCount = 3;
            this.ImageSize_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ImageSize_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ImageSize_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.ImageSize_TableLayoutPanel.Size = new System.Drawing.Size(340, 80);
            this.ImageSize_TableLayoutPanel.TabIndex = 2;
            // 
            // Width_Label
            // 
            this.Width_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Width_Label.AutoSize = true;
            this.Width_Label.Location = new System.Drawing.Point(59, 6);
            this.Width_Label.Name = "Width_Label";
            this.Width_Label.Size = new System.Drawing.Size(38, 15);
            this.Width_Label.TabIndex = 0;
            this.Width_Label.Text = "Width";
            // 
            // Height_Label
            // 
            this.Height_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Height_Label.AutoSize = true;
            this.Height_Label.Location = new System.Drawing.Point(54, 35);
            this.Height_Label.Name = "Height_Label";
            this.Height_Label.Size = new System.Drawing.Size(43, 15);
            this.Height_Label.TabIndex = 1;
            this.Height_Label.Text = "Height";
            // 
            // Width_UpDown
            // 
            this.Width_UpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Width_UpDown.Location = new System.Drawing.Point(103, 3);
            this.Width_UpDown.Name = "Width_UpDown";
            this.Width_UpDown.Size = new System.Drawing.Size(65, 21);
            this.Width_UpDown.TabIndex = 0;
            this.Width_UpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._toolTip.SetToolTip(this.Width_UpDown, "Enter the width to resize the image to, or 0 to use the current image value");
            this.Width_UpDown.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.Width_UpDown.ValueChanged += new System.EventHandler(this.Width_UpDown_ValueChanged);
            // 
            // Height_UpDown
            // 
            this.Height_UpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Height_UpDown.Location = new System.Drawing.Point(103, 32);
            this.Height_UpDown.Name = "Height_UpDown";
            this.Height_UpDown.Size = new System.Drawing.Size(65, 21);
            this.Height_UpDown.TabIndex = 1;
            this.Height_UpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._toolTip.SetToolTip(this.Height_UpDown, "Enter the height to resize the image to, or 0 to use the current image value");
            this.Height_UpDown.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.Height_UpDown.ValueChanged += new System.EventHandler(this.Height_UpDown_ValueChanged);
            // 
            // SizeLinked_PictureBox
            // 
            this.SizeLinked_PictureBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.SizeLinked_PictureBox.Image = Properties.Resources.Link;
            this.SizeLinked_PictureBox.Location = new System.Drawing.Point(174, 3);
            this.SizeLinked_PictureBox.Name = "SizeLinked_PictureBox";
            this.ImageSize_TableLayoutPanel.SetRowSpan(this.SizeLinked_PictureBox, 2);
            this.SizeLinked_PictureBox.Size = new System.Drawing.Size(19, 52);
            this.SizeLinked_PictureBox.TabIndex = 4;
            this.SizeLinked_PictureBox.TabStop = false;
            this._toolTip.SetToolTip(this.SizeLinked_PictureBox, "Lock or unlock the aspect ratio (width/height)");
            this.SizeLinked_PictureBox.Click += new System.EventHandler(this.SizeLinked_PictureBox_Click);
            // 
            // ResizeMode_ComboBox
            // 
            this.ResizeMode_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ResizeMode_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ResizeMode_ComboBox.FormattingEnabled = true;
            this.ResizeMode_ComboBox.Items.AddRange(new object[] { RESIZE_SIZE_PERCENTAGE, RESIZE_SIZE_PIXELS });
            this.ResizeMode_ComboBox.Location = new System.Drawing.Point(199, 17);
            this.ResizeMode_ComboBox.Name = "ResizeMode_ComboBox";
            this.ImageSize_TableLayoutPanel.SetRowSpan(this.ResizeMode_ComboBox, 2);
            this.ResizeMode_ComboBox.Size = new System.Drawing.Size(133, 23);
            this.ResizeMode_ComboBox.TabIndex = 2;
            this.ResizeMode_ComboBox.SelectedIndexChanged += new System.EventHandler(this.ResizeMode_ComboBox_SelectedIndexChanged);
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
            this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(147, 333);
            this.Buttons_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(224, 39);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(224, 39);
            this.Buttons_FlowLayoutPanel.TabIndex = 3;
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Location = new System.Drawing.Point(126, 3);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
            this.Cancel_Button.TabIndex = 1;
            this.Cancel_Button.Text = "&Cancel";
            this._toolTip.SetToolTip(this.Cancel_Button, "Close the form and forget all changes");
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.Location = new System.Drawing.Point(25, 3);
            this.OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(95, 30);
            this.OK_Button.TabIndex = 0;
            this.OK_Button.Text = "&OK";
            this._toolTip.SetToolTip(this.OK_Button, "Accept the resizing/rescaling changes");
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
            // 
            // Resolution_GroupBox
            // 
            this.Resolution_GroupBox.Controls.Add(this.Resolution_CheckBox);
            this.Resolution_GroupBox.Controls.Add(this.Resolution_TableLayoutPanel);
            this.Resolution_GroupBox.Location = new System.Drawing.Point(5, 222);
            this.Resolution_GroupBox.MinimumSize = new System.Drawing.Size(358, 100);
            this.Resolution_GroupBox.Name = "Resolution_GroupBox";
            this.Resolution_GroupBox.Size = new System.Drawing.Size(358, 100);
            this.Resolution_GroupBox.TabIndex = 4;
            this.Resolution_GroupBox.TabStop = false;
            // 
            // Resolution_CheckBox
            // 
            this.Resolution_CheckBox.Location = new System.Drawing.Point(9, -2);
            this.Resolution_CheckBox.Name = "Resolution_CheckBox";
            this.Resolution_CheckBox.Size = new System.Drawing.Size(145, 18);
            this.Resolution_CheckBox.TabIndex = 0;
            this.Resolution_CheckBox.Text = "Resolution";
            this._toolTip.SetToolTip(this.Resolution_CheckBox, "Rescale the image to a different resolution");
            this.Resolution_CheckBox.UseVisualStyleBackColor = true;
            this.Resolution_CheckBox.CheckedChanged += new System.EventHandler(this.Resolution_CheckBox_CheckedChanged);
            // 
            // Resolution_TableLayoutPanel
            // 
            this.Resolution_TableLayoutPanel.ColumnCount = 4;
            this.Resolution_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 106F));
            this.Resolution_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Resolution_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Resolution_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Resolution_TableLayoutPanel.Controls.Add(this.HorizontalResolution_Label, 0, 0);
            this.Resolution_TableLayoutPanel.Controls.Add(this.VerticalResolution_Label, 0, 1);
            this.Resolution_TableLayoutPanel.Controls.Add(this.HorizontalResolution_UpDown, 1, 0);
            this.Resolution_TableLayoutPanel.Controls.Add(this.VerticalResolution_UpDown, 1, 1);
            this.Resolution_TableLayoutPanel.Controls.Add(this.ResolutionLinked_PictureBox, 2, 0);
            this.Resolution_TableLayoutPanel.Controls.Add(this.DpiH_Label, 3, 0);
            this.Resolution_TableLayoutPanel.Controls.Add(this.DpiV_Label, 3, 1);
            this.Resolution_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Resolution_TableLayoutPanel.Enabled = false;
            this.Resolution_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.Resolution_TableLayoutPanel.Name = "Resolution_TableLayoutPanel";
            this.Resolution_TableLayoutPanel.RowCount = 3;
            this.Resolution_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Resolution_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Resolution_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.Resolution_TableLayoutPanel.Size = new System.Drawing.Size(352, 80);
            this.Resolution_TableLayoutPanel.TabIndex = 3;
            // 
            // HorizontalResolution_Label
            // 
            this.HorizontalResolution_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.HorizontalResolution_Label.AutoSize = true;
            this.HorizontalResolution_Label.Location = new System.Drawing.Point(40, 6);
            this.HorizontalResolution_Label.Name = "HorizontalResolution_Label";
            this.HorizontalResolution_Label.Size = new System.Drawing.Size(63, 15);
            this.HorizontalResolution_Label.TabIndex = 0;
            this.HorizontalResolution_Label.Text = "Horizontal";
            // 
            // VerticalResolution_Label
            // 
            this.VerticalResolution_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.VerticalResolution_Label.AutoSize = true;
            this.VerticalResolution_Label.Location = new System.Drawing.Point(56, 35);
            this.VerticalResolution_Label.Name = "VerticalResolution_Label";
            this.VerticalResolution_Label.Size = new System.Drawing.Size(47, 15);
            this.VerticalResolution_Label.TabIndex = 1;
            this.VerticalResolution_Label.Text = "Vertical";
            // 
            // HorizontalResolution_UpDown
            // 
            this.HorizontalResolution_UpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.HorizontalResolution_UpDown.Location = new System.Drawing.Point(109, 3);
            this.HorizontalResolution_UpDown.Name = "HorizontalResolution_UpDown";
            this.HorizontalResolution_UpDown.Size = new System.Drawing.Size(65, 21);
            this.HorizontalResolution_UpDown.TabIndex = 0;
            this.HorizontalResolution_UpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._toolTip.SetToolTip(this.HorizontalResolution_UpDown, "Horizontal image resolution in dpi (enter 0 to leave at image default)");
            this.HorizontalResolution_UpDown.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.HorizontalResolution_UpDown.ValueChanged += new System.EventHandler(this.HorizontalResolution_UpDown_ValueChanged);
            // 
            // VerticalResolution_UpDown
            // 
            this.VerticalResolution_UpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.VerticalResolution_UpDown.Location = new System.Drawing.Point(109, 32);
            this.VerticalResolution_UpDown.Name = "VerticalResolution_UpDown";
            this.VerticalResolution_UpDown.Size = new System.Drawing.Size(65, 21);
            this.VerticalResolution_UpDown.TabIndex = 1;
            this.VerticalResolution_UpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._toolTip.SetToolTip(this.VerticalResolution_UpDown, "Vertical image resolution in dpi (enter 0 to leave at image default)");
            this.VerticalResolution_UpDown.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.VerticalResolution_UpDown.ValueChanged += new System.EventHandler(this.VerticalResolution_UpDown_ValueChanged);
            // 
            // ResolutionLinked_PictureBox
            // 
            this.ResolutionLinked_PictureBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ResolutionLinked_PictureBox.Image = Properties.Resources.Link;
            this.ResolutionLinked_PictureBox.Location = new System.Drawing.Point(180, 3);
            this.ResolutionLinked_PictureBox.Name = "ResolutionLinked_PictureBox";
            this.Resolution_TableLayoutPanel.SetRowSpan(this.ResolutionLinked_PictureBox, 2);
            this.ResolutionLinked_PictureBox.Size = new System.Drawing.Size(19, 52);
            this.ResolutionLinked_PictureBox.TabIndex = 4;
            this.ResolutionLinked_PictureBox.TabStop = false;
            this._toolTip.SetToolTip(this.ResolutionLinked_PictureBox, "Lock or unlock the aspect ratio (horizontal/vertical)");
            this.ResolutionLinked_PictureBox.Click += new System.EventHandler(this.ResolutionLinked_PictureBox_Click);
            // 
            // DpiH_Label
            // 
            this.DpiH_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DpiH_Label.AutoSize = true;
            this.DpiH_Label.Location = new System.Drawing.Point(205, 6);
            this.DpiH_Label.Name = "DpiH_Label";
            this.DpiH_Label.Size = new System.Drawing.Size(24, 15);
            this.DpiH_Label.TabIndex = 5;
            this.DpiH_Label.Text = "dpi";
            // 
            // DpiV_Label
            // 
            this.DpiV_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DpiV_Label.AutoSize = true;
            this.DpiV_Label.Location = new System.Drawing.Point(205, 35);
            this.DpiV_Label.Name = "DpiV_Label";
            this.DpiV_Label.Size = new System.Drawing.Size(24, 15);
            this.DpiV_Label.TabIndex = 6;
            this.DpiV_Label.Text = "dpi";
            // 
            // ResizeImageSettings_Dialog
            // 
            this.AcceptButton = this.OK_Button;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel_Button;
            this.ClientSize = new System.Drawing.Size(373, 375);
            this.Controls.Add(this.Size_GroupBox);
            this.Controls.Add(this.Resolution_GroupBox);
            this.Controls.Add(this.Buttons_FlowLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(379, 403);
            this.Name = "ResizeImageSettings_Dialog";
            this.Text = "Resize Image";
            this.Size_GroupBox.ResumeLayout(false);
            this.ResizeOptions_TtableLayoutPanel.ResumeLayout(false);
            this.Predefined_GroupBox.ResumeLayout(false);
            this.PaperSize_TableLayoutPanel.ResumeLayout(false);
            this.PaperSize_TableLayoutPanel.PerformLayout();
            this.Custom_GroupBox.ResumeLayout(false);
            this.Custom_GroupBox.PerformLayout();
            this.ImageSize_TableLayoutPanel.ResumeLayout(false);
            this.ImageSize_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Width_UpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Height_UpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SizeLinked_PictureBox)).EndInit();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.Resolution_GroupBox.ResumeLayout(false);
            this.Resolution_TableLayoutPanel.ResumeLayout(false);
            this.Resolution_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HorizontalResolution_UpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VerticalResolution_UpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ResolutionLinked_PictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
