/*
 * Shows pages from an array of file page references one at a time in an ImagXpress view. It offers
 * page navigation, zoom, rubber-band crop, border crop, brightness adjustment, rotation and one
 * level of undo. Callers enter through ShowSecondaryViewer, which builds the form and calls
 * ShowSecondaryViewerForm; that stores the pages, index and flags in fields, then SetupForm
 * unlocks the imaging runtime, loads the starting page and prepares the tool strip. Mouse handlers
 * drive a rubber band whose meaning comes from _rubberBandMode, which SetEditMode resets to Zoom
 * on every call except a switch to Crop. Save writes only the current page back over its file, and
 * closing can delete every page file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Media;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Properties;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using SaveOptions = Drarivan.ImagXpressSdk.SaveOptions;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class SecondaryViewer_Form : Form
    {
        /// <summary>
        /// Edit actions chosen from the tool strip, context menu or keyboard; SetEditMode maps each
        /// to the tool strip button it checks, and Undo maps to none, so every button ends
        /// unchecked.
        /// </summary>
        private enum EditModes
        {
            ZoomIn = 1,
            ZoomOut = 2,
            Crop = 3,
            CropBorder = 4,
            Brightness = 5,
            Undo = 6
        }

        /// <summary>
        /// What a left-button drag on the viewer does when released: Zoom zooms to the dragged
        /// rectangle, Crop crops the image to it.
        /// </summary>
        private enum RubberBandModes
        {
            Zoom = 1,
            Crop = 2
        }


        #region Class Variables

        private readonly AppContext _appContext;
        private readonly ILogger _logger;

        /// <summary>
        /// Zero-based index into _pages of the page on screen; the page text box shows it plus one.
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// Pages passed in by the caller, each giving a file path and a page number within that
        /// file; the array bounds navigation and is used for loading, saving and deleting on close.
        /// </summary>
        private IFilePageReference[] _pages;
        /// <summary>
        /// True from a left-button press on the viewer until the next mouse release, so MouseMove
        /// and MouseUp act only on a drag that started in the view.
        /// </summary>
        private bool _rubberBandActive;
        private RubberBandModes _rubberBandMode;
        /// <summary>
        /// Scroll position recorded just before a manual crop and restored by Undo; border crops do
        /// not update it, so Undo after one returns to the position of the last manual crop, or the
        /// default point if none was made.
        /// </summary>
        private Point _undoScrollPosition;

        /// <summary>
        /// When set, the editing buttons and Save are hidden, and Save_Button_Click writes nothing.
        /// </summary>
        private bool _readOnly;
        /// <summary>
        /// When set, FormClosed deletes the file of every page in _pages, not just the one shown.
        /// </summary>
        private bool _deleteFileOnClose;
        /// <summary>
        /// Region of the starting page to load; an empty rectangle loads the whole page, and only
        /// SetupForm reads it, so pages reached by navigation load whole.
        /// </summary>
        private Rectangle _viewRectangle;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the shared context and logger and builds the controls; pages and flags are
        /// set later by ShowSecondaryViewerForm.
        /// </summary>
        public SecondaryViewer_Form(AppContext app_context, ILogger logger)
        {
            _appContext = app_context;
            _logger = logger;

            InitializeComponent();
        }

        #endregion Constructors

        #region Dialog Event Handlers

        private void SecondaryViewer_Form_Shown(object sender, EventArgs e)
        {
            // Gives the image view keyboard focus once the form is visible, so its KeyDown handler
            // receives zoom, scroll and rotate shortcuts at once.
            Viewer_ImageXView.Focus();
        }

        private void SecondaryViewer_Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves the form's settings through FormUtil to the app's config file while the form
            // still exists.
            FormUtil.SaveFormSettings(this, _appContext.ConfigFile, _logger);
        }

        private void SecondaryViewer_Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Releases the displayed image before any page file is deleted below.
            ClosedViewedImage();

            if (_deleteFileOnClose)
            {
                // Page paths are deleted one by one; a page list holding several pages of one file
                // passes the same path more than once.
                var file_deleter = new LoggedSafeFileDeleter(_logger);

                foreach (var page in _pages)
                {
                    file_deleter.Delete(page.Path);
                }
            }

            _logger.LogInformation("Secondary Viewer Form Closed");
        }

        private void ClosedViewedImage()
        {
            // Disposes the image held by the view, if any, and clears the reference so later code
            // sees no image.
            Viewer_ImageXView.Image?.Dispose();

            Viewer_ImageXView.Image = null;
        }

        /// <summary>
        /// The view and the form both route key presses to the same shortcut handler, so shortcuts
        /// work whichever one has focus.
        /// </summary>
        private void Viewer_ImageXView_KeyDown(object sender, KeyEventArgs e)
        {
            ProcessKeyboardShortcuts(e);
        }

        private void SecondaryViewer_Form_KeyDown(object sender, KeyEventArgs e)
        {
            ProcessKeyboardShortcuts(e);
        }

        private void NextPage_Button_Click(object sender, EventArgs e)
        {
            ChangePage(_pageIndex + 1);
        }

        private void PreviousPage_Button_Click(object sender, EventArgs e)
        {
            ChangePage(_pageIndex - 1);
        }

        private void Viewer_ImageXView_MouseDown(object sender, MouseEventArgs e)
        {
            // Clears any leftover rubber band on every press, whichever button is used.
            Viewer_ImageXView.Rubberband.Clear();

            // Only the left button starts a drag; the right button is left to the context menu
            // attached in the designer.
            if (e.Button == MouseButtons.Left)
            {
                switch (_rubberBandMode)
                {
                    case RubberBandModes.Zoom:
                        // In zoom mode the view switches to ZoomToRectangle resizing so the
                        // dragged box can be zoomed into on release.
                        Viewer_ImageXView.AutoResize = AutoResizeType.ZoomToRectangle;
                        Cursor = Cursors.Cross;

                        break;
                    case RubberBandModes.Crop:
                        // Builds the crop cursor from the Crop resource with its hot spot at (3,
                        // 3); the bitmap copy is disposed once the cursor has been made.
                        using (var bmp = new Bitmap(Resources.Crop))
                        {
                            Cursor = FormUtil.CreateCursor(bmp, 3, 3);
                        }

                        break;
                }

                _rubberBandActive = true;
                Viewer_ImageXView.Rubberband.Enabled = true;
                // Starts the band at the press point in view coordinates; MouseMove extends it and
                // MouseUp reads its Dimensions.
                Viewer_ImageXView.Rubberband.Start(new Point(e.X, e.Y), false);
            }
        }

        private void Viewer_ImageXView_MouseUp(object sender, MouseEventArgs e)
        {
            if (_rubberBandActive)
            {
                // Cleared first so later mouse moves stop updating the band even if the crop or
                // zoom below throws.
                _rubberBandActive = false;

                // A click without a drag gives zero width or height, and then nothing is cropped
                // or zoomed.
                if (Viewer_ImageXView.Rubberband.Dimensions.Height > 0)
                {
                    if (Viewer_ImageXView.Rubberband.Dimensions.Width > 0)
                    {
                        if (_rubberBandMode == RubberBandModes.Crop)
                        {
                            // A Processor wraps the view's image and the ImagXpress workspace for
                            // the crop and is disposed when it is done.
                            using (var processor = new Processor(ImagXpress_Control, Viewer_ImageXView.Image))
                            {
                                // Undo is enabled and the scroll position saved before the crop
                                // runs, so Undo can restore both the image and the view.
                                Viewer_ImageXView.Image.UndoEnabled = true;
                                _undoScrollPosition = Viewer_ImageXView.ScrollPosition;

                                var cropper = new CropImageX(processor, Viewer_ImageXView.Rubberband.Dimensions);
                                cropper.Execute();

                                // Crop mode lasts for one drag only; the button is unchecked here,
                                // and SetEditMode below returns the mode to Zoom.
                                Crop_ToolStripButton.Checked = false;

                                Undo_ToolStripButton.Enabled = true;
                                undoToolStripMenuItem.Enabled = true;
                            }
                        }
                        else
                        {
                            try
                            {
                                // Zoom failures are logged and not rethrown, so the mouse-up
                                // clean-up below still runs.
                                var image_display = new ImageDisplay(Viewer_ImageXView);

                                image_display.ZoomToRectangle(Viewer_ImageXView.Rubberband.Dimensions, 0);
                            }
                            catch (Exception ex)
                            {
                                _logger.LogError(ex, ex.ToString());
                            }
                        }
                    }
                }

                Viewer_ImageXView.Rubberband.Clear();

                // After any drag, whether it cropped, zoomed or was too small, the editor returns
                // to zoom mode with a default cursor.
                SetEditMode(EditModes.ZoomIn);
                Cursor = Cursors.Default;
            }
        }

        private void Viewer_ImageXView_MouseMove(object sender, MouseEventArgs e)
        {
            if (_rubberBandActive)
            {
                // Extends the band to the current pointer; nothing happens when no left-button
                // drag is in progress.
                Viewer_ImageXView.Rubberband.Update(new Point(e.X, e.Y));
            }
        }

        private void Viewer_ImageXView_MouseEnter(object sender, EventArgs e)
        {
            // The crop cursor set by SetEditMode is left alone; otherwise the pointer shows a
            // cross over the view and the default outside it.
            if (_rubberBandMode != RubberBandModes.Crop)
            {
                Cursor = Cursors.Cross;
            }
        }

        private void Viewer_ImageXView_MouseLeave(object sender, EventArgs e)
        {
            if (_rubberBandMode != RubberBandModes.Crop)
            {
                Cursor = Cursors.Default;
            }
        }

        private void SecondaryViewer_Form_Load(object sender, EventArgs e)
        {
            FormUtil.SetupPriraTorForm(this);
        }

        private void Close_Button_Click(object sender, EventArgs e)
        {
            // Cancel is the result for Close; Save_Button_Click sets OK instead.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void PageNumber_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter or Tab commits the typed page number; any other key goes to the digit filter.
            if (e.KeyChar == '\r' || e.KeyChar == '\t')
            {
                // The text is 1-based: with 5 pages, "3" moves to index 2, while "0", "6" or empty
                // text fails the checks and beeps.
                if (int.TryParse(PageNumber_TextBox.Text, out var pageNumber) && (pageNumber > 0) &&
                    (pageNumber <= _pages.Length))
                {
                    ChangePage(pageNumber - 1);
                }
                else
                {
                    SystemSounds.Beep.Play();
                }
            }
            else
            {
                FormUtil.AllowDigitsOnly(sender, e, true);
            }
        }

        private void Brightness_ToolStripButton_Click(object sender, EventArgs e)
        {
            // Checks the brightness button, then opens the adjustment dialog.
            SetEditMode(EditModes.Brightness);
            AdjustBrightness();
        }

        private void ZoomIn_ToolStripButton_Click(object sender, EventArgs e)
        {
            SetEditMode(EditModes.ZoomIn);
            ZoomIn();
        }

        private void ZoomOut_ToolStripButton_Click(object sender, EventArgs e)
        {
            SetEditMode(EditModes.ZoomOut);
            ZoomOut();
        }

        private void Crop_ToolStripButton_Click(object sender, EventArgs e)
        {
            // The crop button toggles: a second click while crop mode is armed returns to zoom
            // mode without cropping.
            if (_rubberBandMode == RubberBandModes.Crop)
            {
                SetEditMode(EditModes.ZoomIn);
            }
            else
            {
                // Undo is enabled on the image before the drag so the crop done at mouse-up can be
                // undone.
                Viewer_ImageXView.Image.UndoEnabled = true;
                SetEditMode(EditModes.Crop);
            }
        }

        private void CropBorder_ToolStripButton_Click(object sender, EventArgs e)
        {
            // Border crop runs at once after the button is checked; the button stays checked until
            // the next SetEditMode call.
            SetEditMode(EditModes.CropBorder);
            CropBorders();
        }

        private void Undo_ToolStripButton_Click(object sender, EventArgs e)
        {
            Undo();
        }

        /// <summary>
        /// Same toggle as Crop_ToolStripButton_Click, reached from the context menu.
        /// </summary>
        private void manualCropToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_rubberBandMode == RubberBandModes.Crop)
            {
                SetEditMode(EditModes.ZoomIn);
            }
            else
            {
                Viewer_ImageXView.Image.UndoEnabled = true;
                SetEditMode(EditModes.Crop);
            }
        }

        /// <summary>
        /// Context menu items call the same helpers as the matching tool strip buttons.
        /// </summary>
        private void cropBordersToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            SetEditMode(EditModes.CropBorder);
            CropBorders();
        }

        private void zoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetEditMode(EditModes.ZoomIn);
            ZoomIn();
        }

        private void zoomOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetEditMode(EditModes.ZoomOut);
            ZoomOut();
        }

        private void brightnessToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetEditMode(EditModes.Brightness);
            AdjustBrightness();
        }

        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Undo();
        }

        private void Save_Button_Click(object sender, EventArgs e)
        {
            // In read-only mode nothing is written, yet the dialog still closes with OK.
            if (_readOnly == false)
            {
                // Only the page on screen is saved; edits to another page are discarded as soon as
                // ChangePage loads a new image.
                var page = _pages[_pageIndex];

                _logger.LogInformation("Saving Secondary Viewer Image to: " + page.Path);

                var save_options = new SaveOptions();
                // Saves to a temporary .tif first, so the original file is removed only after the
                // new image has been written.
                var temp_path = PathUtil.GenerateTempFilePathInTempFolder("tif");

                Viewer_ImageXView.Image.Save(temp_path, save_options);

                // The view's image is disposed before the original is deleted; the form closes
                // next, so the view is not reloaded.
                ClosedViewedImage();

                // Delete comes first because File.Move throws when the destination already exists.
                if (File.Exists(page.Path))
                {
                    File.Delete(page.Path);
                }

                File.Move(temp_path, page.Path);
            }

            // Set after saving so ShowSecondaryViewer reports true for a modal viewer.
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion Dialog Event Handlers

        #region Public Methods

        /// <summary>
        /// Builds a viewer and shows it, returning true only when the result is OK; any exception,
        /// from the constructor or from showing, is logged and returns false.
        /// </summary>
        internal static bool ShowSecondaryViewer(AppContext app_context,
            IWin32Window owner,
            ILogger logger,
            IFilePageReference[] pages,
            int page_index,
            bool read_only,
            string alternate_title_text,
            Rectangle view_rectangle,
            bool show_modeless = true,
            bool delete_file_on_close = false)
        {
            try
            {
                // A modeless form is still open when this method returns, so it is not wrapped in
                // using; WinForms disposes a form shown with Show when it closes.
                if (show_modeless)
                {
                    var viewer = new SecondaryViewer_Form(app_context, logger);

                    // For modeless display Show returns at once, so the result compared here is
                    // the form's DialogResult at that moment, before the user has acted.
                    return viewer.ShowSecondaryViewerForm(owner, pages, page_index, read_only, alternate_title_text,
                               view_rectangle, show_modeless, delete_file_on_close) == DialogResult.OK;
                }

                // A modal form is disposed once ShowDialog returns and its result has been read.
                using (var viewer = new SecondaryViewer_Form(app_context, logger))
                {
                    return viewer.ShowSecondaryViewerForm(owner, pages, page_index, read_only, alternate_title_text,
                               view_rectangle, show_modeless, delete_file_on_close) == DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.ToString());

                return false;
            }
        }

        /// <summary>
        /// Stores the pages and flags in fields, loads the starting page through SetupForm,
        /// positions the window from saved settings and shows it with or without an owner.
        /// page_index must be valid for pages, since SetupForm indexes the array without a check.
        /// </summary>
        public DialogResult ShowSecondaryViewerForm(IWin32Window owner,
            IFilePageReference[] pages,
            int page_index,
            bool read_only,
            string alternate_title_text,
            Rectangle view_rectangle,
            bool show_modeless = true,
            bool delete_file_on_close = false)
        {
            _pages = pages;
            _pageIndex = page_index;
            _readOnly = read_only;
            _deleteFileOnClose = delete_file_on_close;
            _viewRectangle = view_rectangle;

            _logger.LogInformation("Showing Secondary Viewer Form");

            // SetupForm returns true on every path; an exception while loading goes up to the
            // caller instead.
            if (SetupForm(alternate_title_text))
            {
                // Passes the owner's handle, or IntPtr.Zero when there is no owner, to FormUtil
                // for placing the window.
                FormUtil.PositionFormFromSettings(_appContext.ConfigFile, this,
                    owner != null ? owner.Handle : IntPtr.Zero, _logger);

                if (owner != null)
                {
                    try
                    {
                        if (show_modeless)
                        {
                            Show(owner);
                        }
                        else
                        {
                            ShowDialog(owner);
                        }
                    }
                    catch (Exception ex)
                    {
                        // If showing with the owner throws, the error is logged and the form is
                        // shown again without one.
                        _logger.LogError(ex, ex.ToString());

                        if (show_modeless)
                        {
                            Show();
                        }
                        else
                        {
                            ShowDialog();
                        }
                    }
                }
                else
                {
                    if (show_modeless)
                    {
                        Show();
                    }
                    else
                    {
                        ShowDialog();
                    }
                }
            }

            // For a modal viewer this is the result set by Close or Save; for a modeless one Show
            // has already returned.
            return DialogResult;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Unlocks the imaging runtime, sets the title, configures the view, adapts the tool strip
        /// to read-only mode, loads the starting page and sets the navigation buttons and undo
        /// state.
        /// </summary>
        private bool SetupForm(string title_text)
        {
            // Called first so the workspace is unlocked before any image is loaded through it.
            UnlockRuntimes();

            // A null or empty title falls back to the application name with a fixed suffix.
            if (string.IsNullOrEmpty(title_text))
            {
                Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Secondary Image Viewer";
            }
            else
            {
                Text = title_text;
            }

            _rubberBandActive = false;


            // Binds the view to the form's ImagXpress workspace, which ImageX.FromFile and
            // Processor also use.
            Viewer_ImageXView.Workspace = ImagXpress_Control;
            Viewer_ImageXView.HorizontalScroll.LargeChange = 50;
            Viewer_ImageXView.HorizontalScroll.SmallChange = 50;
            Viewer_ImageXView.VerticalScroll.LargeChange = 50;
            Viewer_ImageXView.VerticalScroll.SmallChange = 50;
            Viewer_ImageXView.Antialias = true;
            // ZoomIn and ZoomOut multiply whatever ZoomFactor the view holds, starting from this
            // value if nothing has changed it.
            Viewer_ImageXView.ZoomFactor = 0.2;
            Viewer_ImageXView.AutoResize = AutoResizeType.FitWidth;
            Viewer_ImageXView.ScrollBars = ScrollBars.Both;


            if (_readOnly)
            {
                // Read-only keeps the tool strip for zooming but hides every editing button and
                // Save.
                Main_ToolStrip.Visible = true;

                Undo_ToolStripButton.Visible = false;
                Brightness_ToolStripButton.Visible = false;
                Crop_ToolStripButton.Visible = false;
                CropBorder_ToolStripButton.Visible = false;
                Save_Button.Visible = false;
                Close_Button.Text = "&Close";
            }
            else
            {
                Viewer_ImageXView.ContextMenu = null;
                Main_ToolStrip.Visible = true;
                Save_Button.Visible = true;
                // With Save available the other button becomes Cancel; both still close with a
                // Cancel result unless Save's handler sets OK.
                Close_Button.Text = "&Cancel";
            }


            // Indexed without a bounds check; an out-of-range page_index throws here, which
            // ShowSecondaryViewer logs and turns into false.
            var page = _pages[_pageIndex];

            _logger.LogInformation("Image file path: " + page.Path);

            if (_viewRectangle.IsEmpty)
            {
                // page.PageNumber selects the page inside a multi-page file.
                Viewer_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, page.Path, page.PageNumber);
            }
            else
            {
                // A non-empty rectangle loads only that region of the page through
                // LoadOptions.CropRectangle.
                var load_options = new LoadOptions()
                {
                    CropRectangle = _viewRectangle
                };

                Viewer_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, page.Path, page.PageNumber, load_options);
            }


            // Shows the 1-based number; with 3 pages and index 0, Previous is disabled and Next
            // enabled.
            PageNumber_TextBox.Text = $"{_pageIndex + 1}";
            PreviousPage_Button.Enabled = _pageIndex > 0;
            NextPage_Button.Enabled = _pageIndex < (_pages.Length - 1);

            // With one page the number box is read-only, since no other page can be chosen.
            PageNumber_TextBox.ReadOnly = _pages.Length == 1;

            // A freshly loaded image has nothing to undo.
            Undo_ToolStripButton.Enabled = false;
            undoToolStripMenuItem.Enabled = false;

            // Starts in zoom mode with the zoom-in button checked.
            SetEditMode(EditModes.ZoomIn);

            return true;
        }

        /// <summary>
        /// Unlocks the workspace through the shared licensing proxy cast to IImagXpressLicensing.
        /// </summary>
        private void UnlockRuntimes()
        {
            ((IImagXpressLicensing)ExternalLicensingProxy.Instance).Unlock(ImagXpress_Control);
        }

        /// <summary>
        /// Each call scales by 1.25: 0.2 becomes 0.25, then 0.3125; zooming in then out does not
        /// land back exactly, as 0.2 × 1.25 × 0.75 = 0.1875.
        /// </summary>
        private void ZoomIn()
        {
            Viewer_ImageXView.AutoResize = AutoResizeType.ZoomToRectangle;
            Viewer_ImageXView.ScrollBars = ScrollBars.Both;
            Viewer_ImageXView.ZoomFactor = Viewer_ImageXView.ZoomFactor * 1.25;
        }

        /// <summary>
        /// Each call scales by 0.75: 0.2 becomes 0.15, then 0.1125.
        /// </summary>
        private void ZoomOut()
        {
            Viewer_ImageXView.AutoResize = AutoResizeType.ZoomToRectangle;
            Viewer_ImageXView.ScrollBars = ScrollBars.Both;
            Viewer_ImageXView.ZoomFactor = Viewer_ImageXView.ZoomFactor * 0.75;
        }

        /// <summary>
        /// Loads another page into the view; an index equal to the current one or out of range is
        /// ignored, so the buttons and text box cannot move past either end.
        /// </summary>
        private void ChangePage(int page_index)
        {
            if ((page_index != _pageIndex) && page_index >= 0 && (page_index < _pages.Length))
            {
                // Both buttons are disabled while the new file loads, then set again from the new
                // index.
                NextPage_Button.Enabled = false;
                PreviousPage_Button.Enabled = false;

                _pageIndex = page_index;
                PageNumber_TextBox.Text = $"{page_index + 1}";


                var page = _pages[_pageIndex];

                // The new image is assigned before the old one is disposed, so the view never
                // holds a disposed image; unsaved edits to the old page are dropped.
                var previous_image = Viewer_ImageXView.Image;
                // Navigation always loads the full page; _viewRectangle applies only to the
                // starting page.
                Viewer_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, page.Path, page.PageNumber);
                previous_image?.Dispose();

                Viewer_ImageXView.Antialias = true;

                PreviousPage_Button.Enabled = page_index > 0;
                NextPage_Button.Enabled = page_index < (_pages.Length - 1);
            }
        }

        /// <summary>
        /// Opens ColourAndBrightness_Form with a changer bound to this form; both share one
        /// settings object and both are disposed when ShowColourAndBrightnessDialog returns. The
        /// last argument tells the dialog whether the image has more than one bit per pixel.
        /// </summary>
        private void AdjustBrightness()
        {
            var settings = new ColourAndBrightness();

            using (var viewer_changer = new SecondaryViewer_ColourAndBrightnessChanger(this, settings))
            {
                using (var form = new ColourAndBrightness_Form(_appContext, _logger))
                {
                    form.ShowColourAndBrightnessDialog(viewer_changer, settings,
                        Viewer_ImageXView.Image.ImageXData.BitsPerPixel > 1, this);
                }
            }
        }

        /// <summary>
        /// Ignored while the view is hidden. Keypad plus and minus zoom, Ctrl+Z undoes only when
        /// undo is enabled, numpad 2, 4, 6 and 8 scroll, Left and Right switch fit mode, and F11
        /// and F12 rotate by 90 degrees either way.
        /// </summary>
        private void ProcessKeyboardShortcuts(KeyEventArgs e)
        {
            if (Viewer_ImageXView.Visible)
            {
                switch (e.KeyCode)
                {
                    case Keys.Add:
                        ZoomIn();

                        break;
                    case Keys.Subtract:
                        ZoomOut();

                        break;
                    case Keys.Z:
                        if (e.Control)
                        {
                            if (Undo_ToolStripButton.Enabled)
                            {
                                Undo();
                            }
                        }

                        break;
                    case Keys.NumPad2:
                        // Each numpad step moves a fifth of the vertical scroll maximum, for both
                        // directions; with a maximum of 1000 a press moves 200 units.
                        Viewer_ImageXView.ScrollPosition = new Point(Viewer_ImageXView.ScrollPosition.X,
                                                               Viewer_ImageXView.ScrollPosition.Y +
                                                               (Viewer_ImageXView.VerticalScroll.Maximum / 5));
                        break;
                    case Keys.NumPad4:
                        Viewer_ImageXView.ScrollPosition = new Point(Viewer_ImageXView.ScrollPosition.X -
                                                               (Viewer_ImageXView.VerticalScroll.Maximum / 5),
                                                               Viewer_ImageXView.ScrollPosition.Y);
                        break;
                    case Keys.NumPad6:
                        Viewer_ImageXView.ScrollPosition = new Point(Viewer_ImageXView.ScrollPosition.X +
                                                               (Viewer_ImageXView.VerticalScroll.Maximum / 5),
                                                               Viewer_ImageXView.ScrollPosition.Y);
                        break;
                    case Keys.NumPad8:
                        Viewer_ImageXView.ScrollPosition = new Point(Viewer_ImageXView.ScrollPosition.X,
                                                               Viewer_ImageXView.ScrollPosition.Y -
                                                               (Viewer_ImageXView.VerticalScroll.Maximum / 5));
                        break;
                    // Left fits the page height; Right fits the width and keeps only the vertical
                    // scroll bar.
                    case Keys.Left:
                        Viewer_ImageXView.AutoResize = AutoResizeType.FitHeight;

                        break;
                    case Keys.Right:
                        Viewer_ImageXView.AutoResize = AutoResizeType.FitWidth;
                        Viewer_ImageXView.ScrollBars = ScrollBars.Vertical;

                        break;
                    case Keys.F11:
                        // Rotations are applied through a Processor on the current image and do
                        // not enable the undo buttons.
                        using (var processor = new Processor(ImagXpress_Control, Viewer_ImageXView.Image))
                        {
                            processor.Rotate(90);
                        }

                        break;
                    case Keys.F12:
                        using (var processor = new Processor(ImagXpress_Control, Viewer_ImageXView.Image))
                        {
                            processor.Rotate(-90);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Same cursor and hot spot as the one MouseDown builds for a crop drag.
        /// </summary>
        private void SetCropCursor()
        {
            using (var bmp = new Bitmap(Resources.Crop))
            {
                Cursor = FormUtil.CreateCursor(bmp, 3, 3);
            }
        }

        /// <summary>
        /// Asks for a border width until the value fits the image or the user cancels, then crops
        /// that many pixels from each edge, or auto-crops when the value is 0.
        /// </summary>
        private void CropBorders()
        {
            var valid_user_input = false;
            // Holds the text shown in the prompt; passed by ref, so after a rejected entry the
            // prompt reopens with what the user typed.
            var user_input = "0";
            var border_width = 0;

            do
            {
                if (InputBox_Dialog.InputBox("How many pixels would you like to crop\n(enter 0 for auto-cropping)?",
                        "Crop Borders",
                        ref user_input) == DialogResult.OK)
                {
                    if (int.TryParse(user_input, out border_width))
                    {
                        // Zero and positive values pass; negatives are rejected.
                        if (border_width > -1)
                        {
                            // Both edges are removed, so twice the width must stay below the image
                            // size: on a 100-pixel-wide image, 49 passes and 50 fails.
                            if ((border_width * 2) >= Viewer_ImageXView.Image.ImageXData.Width)
                            {
                                LoggingNotification.LogWarningAndShowUser(
                                    "The value entered is greater than the image width allows", "Invalid Crop Value");
                            }
                            else if ((border_width * 2) >= Viewer_ImageXView.Image.ImageXData.Height)
                            {
                                LoggingNotification.LogWarningAndShowUser(
                                    "The value entered is greater than the image height allows", "Invalid Crop Value");
                            }
                            else
                            {
                                valid_user_input = true;
                            }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("The value entered must be greater than 0",
                                "Invalid Crop Value");
                        }
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser("The value entered must be a digit greater than 0",
                            "Invalid Crop Value");
                    }
                }
                else
                {
                    // Cancelling the prompt leaves the image and undo state untouched.
                    return;
                }
            } while (valid_user_input == false);

            using (var processor = new Processor(ImagXpress_Control, Viewer_ImageXView.Image))
            {
                // Undo is enabled before the crop so it can be reversed; the scroll position is
                // not recorded here.
                Viewer_ImageXView.Image.UndoEnabled = true;

                Undo_ToolStripButton.Enabled = true;
                undoToolStripMenuItem.Enabled = true;

                if (border_width > 0)
                {
                    // For a 200 × 300 image and a width of 10 the kept rectangle is (10, 10, 179,
                    // 279): width and height each lose two borders and one more pixel.
                    var rectangle = new Rectangle(border_width, border_width,
                        Viewer_ImageXView.Image.ImageXData.Width - (border_width * 2) - 1,
                        Viewer_ImageXView.Image.ImageXData.Height - (border_width * 2) - 1);

                    var cropper = new CropImageX(processor, rectangle);

                    cropper.Execute();
                }
                else
                {
                    // Images with more than one bit per pixel use tolerance 0.7, one-bit images
                    // 0.8.
                    var tolerance =
                        Viewer_ImageXView.Image.ImageXData.BitsPerPixel > 1 ? 0.7f : 0.8f;

                    try
                    {
                        processor.CropBorder(tolerance, CropType.Disk);

                        _logger.LogInformation("Auto border crop completed successfully.");
                    }
                    catch (Exception ex)
                    {
                        // A failed auto crop is logged as a warning and not shown to the user; the
                        // undo buttons were already enabled above.
                        _logger.LogWarning("Auto border crop failed: " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the rubber band to zoom, unchecks the tool strip and restores the default cursor,
        /// then checks the button for the chosen mode; only Crop changes the rubber band mode and
        /// cursor.
        /// </summary>
        private void SetEditMode(EditModes edit_mode)
        {
            _rubberBandMode = RubberBandModes.Zoom;

            // The foreach casts every tool strip item to ToolStripButton; the strip holds only the
            // six buttons added in the designer.
            foreach (ToolStripButton button in Main_ToolStrip.Items)
            {
                button.Checked = false;
            }

            Cursor = Cursors.Default;

            switch (edit_mode)
            {
                case EditModes.ZoomIn:
                    ZoomIn_ToolStripButton.Checked = true;

                    break;
                case EditModes.ZoomOut:
                    ZoomOut_ToolStripButton.Checked = true;

                    break;
                case EditModes.Crop:
                    Crop_ToolStripButton.Checked = true;
                    _rubberBandMode = RubberBandModes.Crop;
                    SetCropCursor();

                    break;
                case EditModes.CropBorder:
                    CropBorder_ToolStripButton.Checked = true;

                    break;
                case EditModes.Brightness:
                    Brightness_ToolStripButton.Checked = true;

                    break;
            }
        }

        /// <summary>
        /// One level of undo: the image's last change is reverted, undo is switched off, and the
        /// view scrolls back to the position saved before the last manual crop; the keyboard path
        /// checks that the undo button is enabled before calling.
        /// </summary>
        private void Undo()
        {
            // EditModes.Undo checks no button, so this only clears the tool strip and resets the
            // rubber band to zoom.
            SetEditMode(EditModes.Undo);

            Viewer_ImageXView.Image.Undo();
            Viewer_ImageXView.Image.UndoEnabled = false;
            Viewer_ImageXView.ScrollPosition = _undoScrollPosition;

            Undo_ToolStripButton.Enabled = false;
            undoToolStripMenuItem.Enabled = false;
        }

        #endregion Private Methods
    }
}
