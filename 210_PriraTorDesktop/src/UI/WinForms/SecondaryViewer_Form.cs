/*
 * Shows one page at a time from a list of file pages in an imaging viewer, with zoom, pan,
 * rotation, manual and border cropping, brightness adjustment and single-step undo.
 * ShowSecondaryViewer builds the form, ShowSecondaryViewerForm runs SetupForm to unlock the
 * imaging control and load the first page, and then shows the form modally or modelessly. Toolbar
 * buttons, context menu items and keyboard shortcuts all funnel into the same private helpers,
 * while SetEditMode holds the shared state that decides what a mouse drag does. Save writes only
 * the current page back over its file, and closing can delete every page file.
 */
using System;
using System.Drawing;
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

namespace PriraTor.Desktop.UI.WinForms
{
	internal partial class SecondaryViewer_Form : Form
	{
		/// <summary>
		/// Decides what a left-button drag in the viewer does when the mouse is released: zoom to
		/// the dragged area or crop the image to it.
		/// </summary>
		enum RubberBandModes
		{
			Zoom = 1,
			Crop = 2,
		}

		/// <summary>
		/// Selects which toolbar button shows as checked; Undo has no case in SetEditMode, so it
		/// leaves every button unchecked.
		/// </summary>
		enum EditModes
		{
			ZoomIn = 1,
			ZoomOut = 2,
			Crop = 3,
			CropBorder = 4,
			Brightness = 5,
			Undo = 6
		}

		/// <summary>
		/// Auto-resize and crop-type values cast from integers; DesignAutoResize is the one the
		/// designer assigns, and the others are assigned by zooming, SetupForm and the arrow-key
		/// shortcuts.
		/// </summary>
		private const AutoResizeType DesignAutoResize = (AutoResizeType)4;
		private const AutoResizeType ZoomAutoResize = (AutoResizeType)5;
		private const AutoResizeType FitAutoResize = (AutoResizeType)6;
		private const AutoResizeType AlternateFitAutoResize = (AutoResizeType)7;
		private const CropType BorderCropType = (CropType)2;

		private readonly AppContext _appContext;
		private readonly ILogger _logger;

		/// <summary>
		/// Zero-based index into _pages of the page now shown; the page number box shows this value
		/// plus one.
		/// </summary>
		private int _pageIndex = 0;
		private IFilePageReference[] _pages;
		/// <summary>
		/// True only between a left-button MouseDown and the following MouseUp, so MouseMove grows
		/// the rubber band only while a drag is in progress.
		/// </summary>
		private bool _rubberBandActive = false;		
		private RubberBandModes _rubberBandMode;
		/// <summary>
		/// Scroll position saved just before a manual crop and restored by Undo.
		/// </summary>
		private Point _undoScrollPosition;
		bool _readOnly;
		bool _deleteFileOnClose;
		/// <summary>
		/// When not empty, the first page is loaded cropped to this rectangle.
		/// </summary>
		Rectangle _viewRectangle;

		/// <summary>
		/// Stores the arguments before InitializeComponent; the designer code reads the
		/// DesignAutoResize constant but none of these fields.
		/// </summary>
		public SecondaryViewer_Form(AppContext app_context, IFilePageReference[] pages, int page_index, bool read_only, Rectangle view_rectangle, ILogger logger, bool delete_file_on_close = false)
		{
			_appContext = app_context;
			_logger = logger;
			_pages = pages;
			_pageIndex = page_index;
			_readOnly = read_only;
			_deleteFileOnClose = delete_file_on_close;
			_viewRectangle = view_rectangle;
			InitializeComponent();
		}

		#region Form Events

		private void SecondaryViewer_Form_Shown(object sender, EventArgs e)
		{
			Viewer_ImageXView.Focus();
		}

		private void SecondaryViewer_Form_FormClosing(object sender, FormClosingEventArgs e)
		{
			FormUtil.SaveFormSettings(this, _appContext.ConfigFile, _logger);
		}

		private void SecondaryViewer_Form_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Disposes the displayed image before any page file is deleted.
			ClosedViewedImage();
			if (_deleteFileOnClose)
			{
				var deleter = new LoggedSafeFileDeleter(_logger);
				// Each page's path is passed to the deleter, so every page file is removed, not
				// only the one shown.
				foreach (var item in _pages)
				{
					deleter.Delete(item.Path);
				}
			}

			_logger.LogInformation("Secondary Viewer Form Closed");
		}

		private void ClosedViewedImage()
		{
			// Leaves the viewer with no image, so later code must not assume Image is set.
			if (Viewer_ImageXView.Image != null)
				Viewer_ImageXView.Image?.Dispose();
			Viewer_ImageXView.Image = null;
		}

		private void Viewer_ImageXView_KeyDown(object sender, KeyEventArgs e)
		{
			// Keys pressed in the viewer and on the form go through the same shortcut handler.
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
			// Any earlier band is cleared on every button press, including right clicks, which
			// start no new band.
			Viewer_ImageXView.Rubberband.Clear();
			if (e.Button == MouseButtons.Left)
			{
				switch (_rubberBandMode)
				{
					case RubberBandModes.Zoom:
						Viewer_ImageXView.AutoResize = ZoomAutoResize;
						Cursor = Cursors.Cross;
						break;
					case RubberBandModes.Crop:
						// Crop mode shows a cursor built from the crop icon with its hot spot at
						// (3, 3); the bitmap copy is disposed once the cursor is made.
						using (Bitmap bitmap = new Bitmap(Resources.Crop))
						{
							Cursor = FormUtil.CreateCursor(bitmap, 3, 3);
						}

						break;
				}

				// Starts the rubber band at the press point; MouseMove updates its far corner
				// until MouseUp.
				_rubberBandActive = true;
				Viewer_ImageXView.Rubberband.Enabled = true;
				Viewer_ImageXView.Rubberband.Start(new Point(e.X, e.Y), false);

			}
		}

		private void Viewer_ImageXView_MouseUp(object sender, MouseEventArgs e)
		{
			if (_rubberBandActive)
			{
				_rubberBandActive = false;
				// A band with zero width or height, as from a plain click, neither crops nor
				// zooms.
				if (Viewer_ImageXView.Rubberband.Dimensions.Height > 0)
				{
					if (Viewer_ImageXView.Rubberband.Dimensions.Width > 0)
					{

						if (_rubberBandMode == RubberBandModes.Crop)
						{
							// The image's undo is enabled and the scroll position saved before the
							// crop runs, so Undo can restore both the pixels and the view.
							using (Processor p = new Processor(ImagXpress_Control, Viewer_ImageXView.Image))
							{
								Viewer_ImageXView.Image.UndoEnabled = true;
								_undoScrollPosition = Viewer_ImageXView.ScrollPosition;
								new CropImageX(p, Viewer_ImageXView.Rubberband.Dimensions).Execute();
								Crop_ToolStripButton.Checked = false;
								Undo_ToolStripButton.Enabled = true;
								undoToolStripMenuItem.Enabled = true;
							}
						}
						else
						{
							try
							{
								// Zoom failures are logged and ignored so that the band is still
								// cleared and the mode reset below.
								var dsp = new ImageDisplay(Viewer_ImageXView);
								dsp.ZoomToRectangle(Viewer_ImageXView.Rubberband.Dimensions);
							}
							catch (Exception ex)
							{
								_logger.LogError("{ex}", ex);
							}
						}
					}
				}
				
				Viewer_ImageXView.Rubberband.Clear();
				// Manual crop is one-shot: after any drag the form returns to zoom mode with the
				// default cursor.
				SetEditMode(EditModes.ZoomIn);								
				Cursor = Cursors.Default;
			}
		}

		private void Viewer_ImageXView_MouseMove(object sender, MouseEventArgs e)
		{
			if (_rubberBandActive)
			{
				Viewer_ImageXView.Rubberband.Update(new Point(e.X, e.Y));
			}
		}		

		private void Viewer_ImageXView_MouseEnter(object sender, EventArgs e)
		{
			// Crop mode keeps its own cursor, set by SetCropCursor, so entering or leaving the
			// viewer does not replace it.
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
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void PageNumber_TextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter or Tab commits the typed one-based number; with 5 pages, "3" shows index 2,
			// while "0" or "6" only beeps.
			if (e.KeyChar == '\r' || e.KeyChar == '\t')
			{
				if (int.TryParse(PageNumber_TextBox.Text, out int number) && number > 0 && number <= _pages.Length)
				{
					ChangePage(number - 1);
				}
				else
				{
					SystemSounds.Beep.Play();
				}
			}
			else
			{
				// Other key presses go to FormUtil.AllowDigitsOnly.
				FormUtil.AllowDigitsOnly(sender, e, true);
			}
		}

		private void Brightness_ToolStripButton_Click(object sender, EventArgs e)
		{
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
			// Acts as a toggle: clicking while already in crop mode returns to zoom mode;
			// otherwise undo is enabled on the image before crop mode starts.
			if (_rubberBandMode == RubberBandModes.Crop)
				SetEditMode(EditModes.ZoomIn);
			else
			{
				Viewer_ImageXView.Image.UndoEnabled = true;
				SetEditMode(EditModes.Crop);
			}
		}

		private void CropBorder_ToolStripButton_Click(object sender, EventArgs e)
		{
			SetEditMode(EditModes.CropBorder);
			CropBorders();
		}

		private void Undo_ToolStripButton_Click(object sender, EventArgs e)
		{
			Undo();
		}

		private void manualCropToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Same toggle as the Crop toolbar button.
			if (_rubberBandMode == RubberBandModes.Crop)
				SetEditMode(EditModes.ZoomIn);
			else
			{
				Viewer_ImageXView.Image.UndoEnabled = true;
				SetEditMode(EditModes.Crop);
			}
		}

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
			// Read-only viewers skip writing but still close with OK.
			if (!_readOnly)
			{
				var pageFile = _pages[_pageIndex];
				_logger.LogInformation("Saving Secondary Viewer Image to: " + pageFile.Path);

				SaveOptions saveOptions = new SaveOptions();
				// The edited image goes first to a new temp file; the displayed image is then
				// disposed and the page file deleted and replaced by a move, so the page file is
				// changed only after the save succeeds.
				var tempFile = PathUtil.GenerateTempFilePathInTempFolder("tif");
				Viewer_ImageXView.Image.Save(tempFile, saveOptions);
				ClosedViewedImage();

				if (System.IO.File.Exists(pageFile.Path))
					System.IO.File.Delete(pageFile.Path);

				System.IO.File.Move(tempFile, pageFile.Path);
			}
			// Only the current page is saved; edits on pages left earlier are not kept.
			DialogResult = DialogResult.OK;
			Close();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The short form: shown modally over the whole page, the file kept when the viewer closes.
		/// </summary>
		internal static bool ShowSecondaryViewer(AppContext app_context,
			IWin32Window owner, ILogger logger,
			IFilePageReference[] pages, int page_index, bool read_only,
			string alternate_title_text)
			=> ShowSecondaryViewer(app_context, owner, logger, pages, page_index, read_only, alternate_title_text, Rectangle.Empty, false, false);

		/// <summary>
		/// Returns true only when the form ends with DialogResult.OK; any exception while building
		/// or showing it is logged and gives false.
		/// </summary>
		internal static bool ShowSecondaryViewer(AppContext app_context,
			IWin32Window owner, ILogger logger,
			IFilePageReference[] pages, int page_index, bool read_only,
			string alternate_title_text, Rectangle view_rectangle, bool show_modeless, bool delete_file_on_close)
		{
			try
			{
				// Need to create a new forms here as they cannot be recycled
				if (show_modeless)
				{
					// A modeless form outlives this call, so it is not wrapped in using; Show
					// returns at once and the result reflects the form's state at that moment
					// rather than the user's later choice.
					var form = new SecondaryViewer_Form(app_context, pages, page_index, read_only, view_rectangle, logger, delete_file_on_close);
					return form.ShowSecondaryViewerForm(owner, alternate_title_text, show_modeless) == DialogResult.OK;
				}
				else
				{
					// A modal form is disposed once ShowDialog returns.
					using (var form = new SecondaryViewer_Form(app_context, pages, page_index, read_only, view_rectangle, logger, delete_file_on_close))
					{
						return form.ShowSecondaryViewerForm(owner, alternate_title_text, show_modeless) == DialogResult.OK;
					}
				}

			}
			catch (Exception e)
			{
				logger.LogError("{ex}", e);
				return false;
			}
		}

		public DialogResult ShowSecondaryViewerForm(IWin32Window owner, string alternate_title_text, bool show_modeless)
		{
			_logger.LogInformation("Showing Secondary Viewer Form");

			if (SetupForm(alternate_title_text))
			{
				// Restores the saved position, passing the owner's handle or IntPtr.Zero when
				// there is no owner.
				FormUtil.PositionFormFromSettings(_appContext.ConfigFile, this, owner?.Handle ?? IntPtr.Zero, _logger);
				if (owner != null)
				{
					// If showing with the owner throws, the error is logged and the form is shown
					// again without an owner.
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
					catch (Exception e)
					{
						_logger.LogError("{ex}", e);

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

			// Set by Close_Button_Click or Save_Button_Click; after a modeless Show it is whatever
			// the form holds at that moment.
			return DialogResult;
		}

		private bool SetupForm(string title_text)
		{
			// Unlocks the imaging control before any image is loaded through it.
			UnlockRuntimes();

			if (String.IsNullOrEmpty(title_text))
			{
				Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Secondary Image Viewer";
			}
			else
				Text = title_text;

			_rubberBandActive = false;
			Viewer_ImageXView.Workspace = ImagXpress_Control;
			Viewer_ImageXView.HorizontalScroll.LargeChange = 50;
			Viewer_ImageXView.HorizontalScroll.SmallChange = 50;
			Viewer_ImageXView.VerticalScroll.LargeChange = 50;
			Viewer_ImageXView.VerticalScroll.SmallChange = 50;
			Viewer_ImageXView.Antialias = true;
			// Starts at a zoom factor of 0.2 with the fit auto-resize mode; ZoomIn and ZoomOut
			// then scale this factor.
			Viewer_ImageXView.ZoomFactor = 0.2;
			Viewer_ImageXView.AutoResize = FitAutoResize;
			Viewer_ImageXView.ScrollBars = ScrollBars.Both;

			// Read-only mode hides every editing button and Save, keeping only zoom on the
			// toolbar.
			if (_readOnly)
			{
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
				Viewer_ImageXView.ContextMenuStrip = null;
				Main_ToolStrip.Visible = true;
				Save_Button.Visible = true;
				Close_Button.Text = "&Cancel";
			}

			// _pageIndex is used here without a range check, so the caller must pass an index
			// inside pages.
			var page = (IFilePageReference)_pages[_pageIndex];

			_logger.LogInformation("Image file path: " + page.Path);
			// An empty view rectangle loads the whole page; otherwise the load options crop the
			// page to that rectangle.
			if (_viewRectangle.IsEmpty)
				Viewer_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, page.Path, page.PageNumber);
			else
			{
				var lop = new LoadOptions()
				{
					CropRectangle = _viewRectangle
				};
				Viewer_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, page.Path, page.PageNumber, lop);
			}

			// Update Buttons
			PageNumber_TextBox.Text = $"{_pageIndex + 1}";
			// For 3 pages at index 0, Previous is disabled and Next enabled; with a single page
			// the number box is also read-only.
			PreviousPage_Button.Enabled = (_pageIndex > 0);
			NextPage_Button.Enabled = (_pageIndex < _pages.Length - 1);
			PageNumber_TextBox.ReadOnly = (_pages.Length == 1);

			// A freshly loaded page has nothing to undo.
			Undo_ToolStripButton.Enabled = false;
			undoToolStripMenuItem.Enabled = false;

			SetEditMode(EditModes.ZoomIn);

			return true;
		}

		#endregion

		#region Private Methods

		private void UnlockRuntimes()
		{
			((IImagXpressLicensing)ExternalLicensingProxy.Instance).Unlock(ImagXpress_Control);
		}

		private void ZoomIn()
		{
			// Each call multiplies the current factor, so 0.2 becomes 0.25; one zoom in followed
			// by one zoom out gives 0.25 × 0.75 = 0.1875, not the starting 0.2.
			Viewer_ImageXView.AutoResize = ZoomAutoResize;
			Viewer_ImageXView.ScrollBars = ScrollBars.Both;
			Viewer_ImageXView.ZoomFactor *= 1.25;
		}

		private void ZoomOut()
		{
			Viewer_ImageXView.AutoResize = ZoomAutoResize;
			Viewer_ImageXView.ScrollBars = ScrollBars.Both;
			Viewer_ImageXView.ZoomFactor *= 0.75;
		}

		private void ChangePage(int page_index)
		{
			// Current page index represents 0 ned index value

			if (page_index != _pageIndex && page_index >= 0 && page_index < _pages.Length)
			{
				// Both buttons are disabled while the new page loads and are set again from the
				// new index afterwards.
				NextPage_Button.Enabled = false;
				PreviousPage_Button.Enabled = false;

				_pageIndex = page_index;
				PageNumber_TextBox.Text = $"{page_index + 1}";

				var file = (IFilePageReference)_pages[_pageIndex];

				// The new image is assigned before the old one is disposed, so the viewer never
				// holds a disposed image.
				var previousImage = Viewer_ImageXView.Image;
				// Always loads the full page; the view rectangle applies only to the page loaded
				// by SetupForm.
				Viewer_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, file.Path, file.PageNumber);
				previousImage?.Dispose();
				Viewer_ImageXView.Antialias = true;

				PreviousPage_Button.Enabled = (page_index > 0);
				NextPage_Button.Enabled = (page_index < _pages.Length - 1);
			}
		}

		private void AdjustBrightness()
		{
			var colourAndBrightness = new ColourAndBrightness();
			// The changer and dialog are disposed when the dialog returns; the dialog is told
			// whether the image has more than one bit per pixel.
			using (var changer = new SecondaryViewer_ColourAndBrightnessChanger(this, colourAndBrightness))
			using (var colourAndBrightnessForm = new ColourAndBrightness_Form(_appContext, _logger))
			{
				colourAndBrightnessForm.ShowColourAndBrightnessDialog(
					changer, colourAndBrightness,
					Viewer_ImageXView.Image.ImageXData.BitsPerPixel > 1,
					this);
			}
		}

		private void ProcessKeyboardShortcuts(KeyEventArgs e)
		{
			// Shortcuts are ignored while the viewer is hidden.
			if (Viewer_ImageXView.Visible)
			{
				switch (e.KeyCode)
				{
					case Keys.Left:
						Viewer_ImageXView.AutoResize = AlternateFitAutoResize;
						break;

					case Keys.Right:
						Viewer_ImageXView.AutoResize = FitAutoResize;
						Viewer_ImageXView.ScrollBars = ScrollBars.Vertical;
						break;

					// Undo
					case Keys.Z:
						// Ctrl+Z undoes only while the undo button is enabled, that is after a
						// crop not yet undone.
						if (e.Control && Undo_ToolStripButton.Enabled)
						{
							Undo();
						}

						break;

					// Pan Down
					case Keys.NumPad2:
						// Pans by a fifth of the vertical scroll maximum; with a maximum of 1000
						// each press moves 200.
						Viewer_ImageXView.ScrollPosition = new Point(Viewer_ImageXView.ScrollPosition.X, Viewer_ImageXView.ScrollPosition.Y + Viewer_ImageXView.VerticalScroll.Maximum / 5);
						break;

					// Pan Left
					case Keys.NumPad4:
						Viewer_ImageXView.ScrollPosition = new Point(Viewer_ImageXView.ScrollPosition.X - Viewer_ImageXView.VerticalScroll.Maximum / 5, Viewer_ImageXView.ScrollPosition.Y);
						break;

					// Pan Right
					case Keys.NumPad6:
						Viewer_ImageXView.ScrollPosition = new Point(Viewer_ImageXView.ScrollPosition.X + Viewer_ImageXView.VerticalScroll.Maximum / 5, Viewer_ImageXView.ScrollPosition.Y);
						break;

					// Pan Up
					case Keys.NumPad8:
						Viewer_ImageXView.ScrollPosition = new Point(Viewer_ImageXView.ScrollPosition.X, Viewer_ImageXView.ScrollPosition.Y - Viewer_ImageXView.VerticalScroll.Maximum / 5);
						break;

					// Zoom In
					case Keys.Add:
						ZoomIn();
						break;

					// Zoom Out
					case Keys.Subtract:
						ZoomOut();
						break;

					// Image Rotation
					case Keys.F11:
						// Rotations are applied directly to the displayed image and do not enable
						// the undo buttons.
						using (Processor p = new Processor(ImagXpress_Control, Viewer_ImageXView.Image))
						{
							p.Rotate(90);
						}
						
						break;

					case Keys.F12:
						using (Processor p = new Processor(ImagXpress_Control, Viewer_ImageXView.Image))
						{
							p.Rotate(-90);
						}

						break;

				}
			}
		}

		private void SetCropCursor()
		{
			using (Bitmap bitmap = new Bitmap(Resources.Crop))
			{
				Cursor = FormUtil.CreateCursor(bitmap, 3, 3);
			}
		}

		private void CropBorders()
		{
			bool crop = false;
			// The input text starts at "0" and, being passed by ref, keeps the last entry when the
			// dialog is shown again after an invalid value.
			string borderCrop = "0";
			int cropValue = 0;

			do
			{
				// Loops until a usable value is entered; cancelling the dialog returns without
				// changing the image.
				if (InputBox_Dialog.InputBox("How many pixels would you like to crop\n(enter 0 for auto-cropping)?", "Crop Borders", ref borderCrop) == DialogResult.OK)
				{
					if (int.TryParse(borderCrop, out cropValue))
					{
						if (cropValue > -1)
						{
							// The value is taken from every side, so twice it must be below both
							// width and height; for a 1000-pixel-wide image, 500 is rejected and
							// 499 accepted.
							if (cropValue * 2 >= Viewer_ImageXView.Image.ImageXData.Width)
								LoggingNotification.LogWarningAndShowUser("The value entered is greater than the image width allows", "Invalid Crop Value");
							else if (cropValue * 2 >= Viewer_ImageXView.Image.ImageXData.Height)
								LoggingNotification.LogWarningAndShowUser("The value entered is greater than the image height allows", "Invalid Crop Value");
							else
								crop = true;
						}
						else
							LoggingNotification.LogWarningAndShowUser("The value entered must be greater than 0", "Invalid Crop Value");
					}
					else
						LoggingNotification.LogWarningAndShowUser("The value entered must be a digit greater than 0", "Invalid Crop Value");
				}
				else
					return;

			}
			while (!crop);

			using (Processor p = new Processor(ImagXpress_Control, Viewer_ImageXView.Image))
			{
				// Undo is enabled before cropping, so a failed auto crop still leaves the undo
				// buttons on.
				Viewer_ImageXView.Image.UndoEnabled = true;
				Undo_ToolStripButton.Enabled = true;
				undoToolStripMenuItem.Enabled = true;

				if (cropValue > 0)
				{
					// For a 1000 × 800 image and a value of 100 the kept rectangle is (100, 100,
					// 799, 599): width 1000 − 200 − 1, height 800 − 200 − 1.
					new CropImageX(p, new Rectangle(cropValue, cropValue, Viewer_ImageXView.Image.ImageXData.Width - (cropValue * 2) - 1, Viewer_ImageXView.Image.ImageXData.Height - (cropValue * 2) - 1)).Execute();
				}
				else
				{
					// A value of 0 means automatic border detection, with 0.7 passed for images
					// above one bit per pixel and 0.8 for one-bit images; failure is only logged
					// as a warning.
					var border = Viewer_ImageXView.Image.ImageXData.BitsPerPixel > 1 ? 0.7f : 0.8f;
					try
					{
						p.CropBorder(border, BorderCropType);
						_logger.LogInformation("Auto border crop completed successfully.");
					}
					catch (Exception ex)
					{
						_logger.LogWarning("Auto border crop failed: " + ex.Message);
					}
				}
			}
		}

		private void SetEditMode(EditModes edit_mode)
		{
			// Every mode except Crop leaves drags in zoom mode.
			_rubberBandMode = RubberBandModes.Zoom;

			// Every toolbar item is cast to ToolStripButton, so adding another kind of item to the
			// toolbar would throw here.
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

		private void Undo()
		{
			// Undo mode unchecks every button and puts drags back into zoom mode.
			SetEditMode(EditModes.Undo);
			Viewer_ImageXView.Image.Undo();
			// Only one step can be undone; undo stays off until a crop enables it again.
			Viewer_ImageXView.Image.UndoEnabled = false;
			// Restores the position saved before the last manual crop.
			Viewer_ImageXView.ScrollPosition = _undoScrollPosition;

			Undo_ToolStripButton.Enabled = false;
			undoToolStripMenuItem.Enabled = false;
		}

		#endregion
	}
}
