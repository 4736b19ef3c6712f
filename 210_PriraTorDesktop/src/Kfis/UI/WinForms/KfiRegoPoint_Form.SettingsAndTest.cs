/*
 * Moves one registration point's settings between the form's controls and `_point`, and runs a
 * test recognition on it. `LoadSettings` copies `_point` into the controls and shows the cropped
 * zone. `SaveSettings` reads the controls back, filling blank boxes with defaults and clamping
 * colour values before parsing. `TestPoint` first saves and redraws through `RefreshPoint`, then
 * runs `CropAndGetPoint` on the working image and fills in the result fields, warnings and OK
 * button state. Its finally block saves again when the position boxes hold a point, so recognised
 * X/Y/W/H values reach `_point`.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Common;
using PriraTor.Configuration.Models;
using PriraTor.Core.Configuration.Models;
using PriraTor.Core.Imaging;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Documents.Abstractions;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Kfis.Models;
using PriraTor.Windows.Native;
using PriraTor.Windows.WinForms.Extensions;
using FluentResults;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
	internal partial class KfiRegoPoint_Form : FenveTia
	{
		/// <summary>
		/// Blank boxes get defaults before each `int.Parse`, so an empty box cannot make the parse
		/// throw. Text that is not a number still throws, and `TestPoint` catches and logs that.
		/// </summary>
		private void SaveSettings()
		{
			_point.UseForRecognition = FormID_CheckBox.Checked;

			FormUtil.SetTextBoxIfBlank(Top_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(Left_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(Bottom_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(Right_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(SearchAreaPercentage_TextBox, "100");
			FormUtil.SetTextBoxIfBlank(MatchPercentage_TextBox, "100");
			FormUtil.SetTextBoxIfBlank(MinimumShapeConfidence_TextBox, "90");

			// The box values are edges, not a size. For example, Left 10, Top 20, Right 110 and
			// Bottom 70 give a rectangle at (10,20) that is 100 wide and 50 high.
			_point.Rectangle = System.Drawing.Rectangle.FromLTRB(int.Parse(Left_TextBox.Text), int.Parse(Top_TextBox.Text), int.Parse(Right_TextBox.Text), int.Parse(Bottom_TextBox.Text));
			_point.SearchAreaPercent = int.Parse(SearchAreaPercentage_TextBox.Text);
			_point.PointEnabled = PointEnabled_CheckBox.Checked;
			_point.SearchText = SearchText_TextBox.Text;
			_point.UseSearchTextAsRegex = UseSearchTextAsRegex_CheckBox.Checked;
			_point.EnableOdbcLookup = UseOdbcLookup_CheckBox.Checked;
			_point.MatchPercentageRequired = int.Parse(MatchPercentage_TextBox.Text);
			_point.EnhanceOcrLineDetection = EnhanceOcrLineDetection_CheckBox.Checked;

			// The checked languages are stored as one semicolon-separated string, and
			// `LoadSettings` splits on the same separator. Two checked entries become
			// "first;second".
			var languages = OcrLanguageNames.OcrLanguagesOrDefault(OCRLanguages_ListView.GetCheckedValues());
			_point.OcrLanguage = string.Join(";", languages);

			_point.MinimumShapeConfidence = int.Parse(MinimumShapeConfidence_TextBox.Text);

			// Barcode is tested first, then shape, and OCR is the fallback, so OCR is stored if
			// neither of the other two radio buttons is checked.
			RecognitionTypes recognition_type;
			if (UseBCRRecognition_RadioButton.Checked) {
				recognition_type = RecognitionTypes.Barcode;
			} else if (UseShapeRecognition_RadioButton.Checked) {
				recognition_type = RecognitionTypes.Shape;
			} else {
				recognition_type = RecognitionTypes.OCR;
			}
			_point.RecognitionType = recognition_type;

			// With a debug image the X/Y/W/H boxes are not written back, so the position already
			// in `_point` is kept. The user sees the warning once per form instance, and later
			// saves only log it.
			if (!UsingDebugImage) {
				//Only do this check if a debug image is not being used.  Otherwise they would be reset to 0 and 0 because the point is not 
				//sourced from any real template with x/y configurations
				if (int.TryParse(X_TextBox.Text, out var px)) {
					_point.PosX = px;
				}

				if (int.TryParse(Y_TextBox.Text, out var py)) {
					_point.PosY = py;
				}

				if (int.TryParse(W_TextBox.Text, out var pw)) {
					_point.RegisteredShapeWidth = pw;
				}

				if (int.TryParse(H_TextBox.Text, out var ph)) {
					_point.RegisteredShapeHeight = ph;
				}
			} else {
				_logger.LogWarning("Debug image path: " + _debugImagePath);
				if (!_debugMessageHasBeenShown) {
					LoggingNotification.LogWarningAndShowUser("Debug image loaded: X & Y settings will not be saved.", String.Empty);
					_debugMessageHasBeenShown = true;
				} else {
					_logger.LogWarning("Debug image loaded: X & Y settings will not be saved.");
				}
				
			}

			FormUtil.SetTextBoxIfBlank(Despeckle_TextBox, "1");
			FormUtil.SetTextBoxIfBlank(ResizeHorizontally_TextBox, "100");
			FormUtil.SetTextBoxIfBlank(ResizeVertically_TextBox, "100");

			FormUtil.SetTextBoxIfBlank(StartRed_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(StartBlue_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(StartGreen_TextBox, "0");

			FormUtil.SetTextBoxIfBlank(EndRed_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(EndBlue_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(EndGreen_TextBox, "0");

			FormUtil.SetTextBoxIfBlank(ToRed_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(ToBlue_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(ToGreen_TextBox, "0");

			FormUtil.SetTextBoxIfBlank(LineLength_TextBox, "64");
			FormUtil.SetTextBoxIfBlank(LineWidth_TextBox, "6");
			FormUtil.SetTextBoxIfBlank(LineMaxGapWidth_TextBox, "1");

			// Each colour box is corrected in place before the parses below. For example, "300"
			// becomes "255" and "abc" becomes "0". Negative numbers parse and pass through
			// unchanged.
			var colours = new[] { StartRed_TextBox, StartBlue_TextBox, StartGreen_TextBox, EndRed_TextBox, EndBlue_TextBox, EndGreen_TextBox, ToRed_TextBox, ToBlue_TextBox, ToGreen_TextBox };

			for (var i = 0; i < colours.Length; i++) {
				if (int.TryParse(colours[i].Text, out var colour)) {
					if (colour > 255) {
						colours[i].Text = "255";
					}
				} else {
					colours[i].Text = "0";
				}
			}

			_point.ThickenLines = ThickenLines_CheckBox.Checked;
			_point.ThinLines = ThinLines_CheckBox.Checked;
			_point.Despeckle = Despeckle_CheckBox.Checked;
			_point.DespecklePixels = int.Parse(Despeckle_TextBox.Text);
			_point.Negate = NegateInvert_CheckBox.Checked;
			_point.Deskew = Deskew_CheckBox.Checked;
			_point.SmoothObjects = Smooth_CheckBox.Checked;

			_point.ResizeHorizontally = int.Parse(ResizeHorizontally_TextBox.Text);
			_point.ResizeVertically = int.Parse(ResizeVertically_TextBox.Text);

			// The rotation stays None when Rotate0 is checked or when none of the other three
			// rotation buttons is checked.
			var rotation = PointRotationTypes.None;
			if (Rotate90_RadioButton.Checked) {
				rotation = PointRotationTypes.Rotate90;
			} else if (Rotate180_RadioButton.Checked) {
				rotation = PointRotationTypes.Rotate180;
			} else if (Rotate270_RadioButton.Checked) {
				rotation = PointRotationTypes.Rotate270;
			}
			_point.Rotation = rotation;

			_point.ColourRedStart = int.Parse(StartRed_TextBox.Text);
			_point.ColourRedEnd = int.Parse(EndRed_TextBox.Text);
			_point.ColourRedReplace = int.Parse(ToRed_TextBox.Text);

			_point.ColourBlueStart = int.Parse(StartBlue_TextBox.Text);
			_point.ColourBlueEnd = int.Parse(EndBlue_TextBox.Text);
			_point.ColourBlueReplace = int.Parse(ToBlue_TextBox.Text);

			_point.ColourGreenStart = int.Parse(StartGreen_TextBox.Text);
			_point.ColourGreenEnd = int.Parse(EndGreen_TextBox.Text);
			_point.ColourGreenReplace = int.Parse(ToGreen_TextBox.Text);

			// A checked box stores RemoveSpecifiedColourRange and an unchecked box stores the
			// excluding variant. `LoadSettings` reverses this same mapping.
			_point.ColourDropoutType = DropoutExclusiveColourRange_CheckBox.Checked ? ColourDropoutTypes.RemoveSpecifiedColourRange : ColourDropoutTypes.RemoveExcludingSpecifiedColourRange;

			_point.RemoveLines = PerformBoxLineRemoval_CheckBox.Checked;
			_point.RemoveLinesLongerThan = int.Parse(LineLength_TextBox.Text);
			_point.RemoveLinesThinnerThan = int.Parse(LineWidth_TextBox.Text);
			_point.ZoneRemoveLineMaxPixelGapWidth = int.Parse(LineMaxGapWidth_TextBox.Text);

			FormUtil.SetTextBoxIfBlank(RemoveLinesCharacterRepairSize_TextBox, "-1");
			// Text that is not a number falls back to -1, then the value is clamped to the range
			// -1 to 100. So 250 becomes 100 and -7 becomes -1. The clamped value goes only to
			// `_point`; the text box keeps what was typed.
			var charRepairSize = ToInt32(RemoveLinesCharacterRepairSize_TextBox.Text, -1);
			charRepairSize = Math.Max(Math.Min(charRepairSize, 100), -1);
			_point.RemoveLinesCharacterRepairSize = charRepairSize;

			FormUtil.SetTextBoxIfBlank(RemoveLinesMinimumAspectRatio_TextBox, "10");
			_point.RemoveLinesMinimumAspectRatio = int.Parse(RemoveLinesMinimumAspectRatio_TextBox.Text);
		}

		/// <summary>
		/// Returns `default_value` when `value` is null, empty or not a valid 32-bit integer,
		/// instead of throwing like `int.Parse`.
		/// </summary>
		private int ToInt32(string? value, int default_value)
		{
			return int.TryParse(value, out var result) ? result : default_value;
		}

		/// <summary>
		/// Fills every control from `_point`, redraws the zone preview and selects the Recognition
		/// tab. The licence flags only enable or disable the form-ID checkbox and the barcode
		/// option; their checked state still comes from `_point`.
		/// </summary>
		private void LoadSettings()
		{
			_logger.LogTrace("Loading settings");

			FormID_CheckBox.Enabled = _appContext.License.LicensedForFormsRecognition;
			FormID_CheckBox.Checked = _point.UseForRecognition;

			Left_TextBox.Text = _point.Left.ToString();
			Top_TextBox.Text = _point.Top.ToString();
			Right_TextBox.Text = _point.Right.ToString();
			Bottom_TextBox.Text = _point.Bottom.ToString();
			SearchAreaPercentage_TextBox.Text = _point.SearchAreaPercent.ToString();

			PointEnabled_CheckBox.Checked = _point.PointEnabled;
			SearchText_TextBox.Text = _point.SearchText;
			UseSearchTextAsRegex_CheckBox.Checked = _point.UseSearchTextAsRegex;
			UseOdbcLookup_CheckBox.Checked = _point.EnableOdbcLookup;
			MatchPercentage_TextBox.Text = _point.MatchPercentageRequired.ToString();

			EnhanceOcrLineDetection_CheckBox.Checked = _point.EnhanceOcrLineDetection;

			// A null language string is treated as empty before splitting. The existing checks are
			// cleared first so checks from an earlier load do not remain.
			var checkLanguages = OcrLanguageNames.OcrLanguagesOrDefault((_point.OcrLanguage ?? string.Empty).Split(';')).ToArray();
			OCRLanguages_ListView.ClearCheckedItems();
			OCRLanguages_ListView.CheckItems(checkLanguages);

			MinimumShapeConfidence_TextBox.Text = _point.MinimumShapeConfidence.ToString();

			UseBCRRecognition_RadioButton.Enabled = _appContext.License.LicensedForBcr;
			SetRecognitionType(_point.RecognitionType);

			ThickenLines_CheckBox.Checked = _point.ThickenLines;
			ThinLines_CheckBox.Checked = _point.ThinLines;
			Despeckle_CheckBox.Checked = _point.Despeckle;
			Despeckle_TextBox.Text = _point.DespecklePixels.ToString();
			NegateInvert_CheckBox.Checked = _point.Negate;
			Deskew_CheckBox.Checked = _point.Deskew;
			Smooth_CheckBox.Checked = _point.SmoothObjects;

			ResizeHorizontally_TextBox.Text = _point.ResizeHorizontally.ToString();
			// A stored resize of 0 is shown as 100, so the next `SaveSettings` writes 100 back
			// into `_point`.
			if (ResizeHorizontally_TextBox.Text == "0" || string.IsNullOrEmpty(ResizeHorizontally_TextBox.Text)) {
				ResizeHorizontally_TextBox.Text = "100";
			}

			ResizeVertically_TextBox.Text = _point.ResizeVertically.ToString();
			if (ResizeVertically_TextBox.Text == "0" || string.IsNullOrEmpty(ResizeVertically_TextBox.Text)) {
				ResizeVertically_TextBox.Text = "100";
			}

			switch (_point.Rotation) {
				case PointRotationTypes.Rotate90:
					Rotate90_RadioButton.Checked = true;
					break;
				case PointRotationTypes.Rotate180:
					Rotate180_RadioButton.Checked = true;
					break;
				case PointRotationTypes.Rotate270:
					Rotate270_RadioButton.Checked = true;
					break;
				default:
					Rotate0_RadioButton.Checked = true;
					break;
			}

			StartRed_TextBox.Text = _point.ColourRedStart.ToString();
			EndRed_TextBox.Text = _point.ColourRedEnd.ToString();
			ToRed_TextBox.Text = _point.ColourRedReplace.ToString();

			StartBlue_TextBox.Text = _point.ColourBlueStart.ToString();
			EndBlue_TextBox.Text = _point.ColourBlueEnd.ToString();
			ToBlue_TextBox.Text = _point.ColourBlueReplace.ToString();

			StartGreen_TextBox.Text = _point.ColourGreenStart.ToString();
			EndGreen_TextBox.Text = _point.ColourGreenEnd.ToString();
			ToGreen_TextBox.Text = _point.ColourGreenReplace.ToString();

			DropoutExclusiveColourRange_CheckBox.Checked = _point.ColourDropoutType == ColourDropoutTypes.RemoveSpecifiedColourRange;

			PerformBoxLineRemoval_CheckBox.Checked = _point.RemoveLines;
			LineLength_TextBox.Text = _point.RemoveLinesLongerThan.ToString();
			LineWidth_TextBox.Text = _point.RemoveLinesThinnerThan.ToString();
			LineMaxGapWidth_TextBox.Text = _point.ZoneRemoveLineMaxPixelGapWidth.ToString();

			RemoveLinesCharacterRepairSize_TextBox.Text = _point.RemoveLinesCharacterRepairSize.ToString();
			RemoveLinesMinimumAspectRatio_TextBox.Text = _point.RemoveLinesMinimumAspectRatio.ToString();

			FoundText_TextBox.Text = _point.FoundText;
			// These boxes are the source `SaveSettings` reads X/Y/W/H from when no debug image is
			// in use.
			X_TextBox.Text = _point.PosX.ToString();
			Y_TextBox.Text = _point.PosY.ToString();
			W_TextBox.Text = _point.RegisteredShapeWidth.ToString();
			H_TextBox.Text = _point.RegisteredShapeHeight.ToString();

			// Replaces the found text loaded above. "Shape Registered" appears only for shape
			// recognition with a non-zero registered width and height; otherwise the box is
			// cleared.
			if (_point.RecognitionType == RecognitionTypes.Shape && _point.RegisteredShapeWidth != 0 && _point.RegisteredShapeHeight != 0) {
				FoundText_TextBox.Text = "Shape Registered";
			} else {
				FoundText_TextBox.Text = string.Empty;
			}

			CropAndShowPoint();

			RegistrationPoint_TabControl.SelectedTab = Recognition_TabPage;
		}

		/// <summary>
		/// Saving comes first so the preview is cropped with the values currently in the controls,
		/// not with the older `_point` values.
		/// </summary>
		private void RefreshPoint()
		{
			SaveSettings();

			CropAndShowPoint();
		}

		/// <summary>
		/// Requires all four position boxes to be non-empty and their sum to be positive. For
		/// example, 0,0,0,0 gives false and 5,0,0,0 gives true. Text that is not a number makes
		/// `int.Parse` throw.
		/// </summary>
		private bool IsValidPoint()
		{
			//only go ahead if pos and size are not zero

			bool ret = (!String.IsNullOrEmpty(X_TextBox.Text) && !String.IsNullOrEmpty(Y_TextBox.Text) & !String.IsNullOrEmpty(W_TextBox.Text) && !String.IsNullOrEmpty(H_TextBox.Text));
			ret = (ret && ((int.Parse(X_TextBox.Text) + int.Parse(Y_TextBox.Text) + int.Parse(W_TextBox.Text) + int.Parse(H_TextBox.Text)) > 0));

			return ret;
		}

		/// <summary>
		/// A zone counts as defined when any of its four edges is non-zero; all zeros means no zone
		/// has been set.
		/// </summary>
		private bool ZoneIsDefined()
		{
			return _point.Left != 0 || _point.Top != 0 || _point.Right != 0 || _point.Bottom != 0;
		}

		private bool UsingDebugImage
		{
			get
			{
				return !String.IsNullOrWhiteSpace(_debugImagePath);
			}
		}

		/// <summary>
		/// A non-blank debug image path takes priority over the template path from `_kfi`.
		/// </summary>
		private string WorkingImagePath
		{
			get
			{
				string path;
				if (String.IsNullOrWhiteSpace(_debugImagePath)) {
					path = _kfi.GetTemplatePath(_appContext);
				} else {
					path = _debugImagePath;
				}
				return path;
			}
		}

		/// <summary>
		/// Runs recognition on the current zone and settings, then shows the found text,
		/// confidence, area and a cropped result image. Invalid input produces a message or warning
		/// label rather than an exception.
		/// </summary>
		private void TestPoint()
		{
			this.SetWaitCursor();

			try {
				// OK is disabled here and only the success branches below enable it again, so an
				// aborted or failed test leaves it disabled.
				OK_Button.Enabled = false;

				// Pushes the control values into `_point` before the checks below read
				// `_point.SearchAreaPercent` and the zone edges.
				RefreshPoint();

				if (!ZoneIsDefined()) {
					LoggingNotification.LogWarningAndShowUser("Please define the zone first.", "Zone undefined");
					return;
				}

				// Values below 100 are refused before recognition runs.
				if (_point.SearchAreaPercent < 100) {
					LoggingNotification.LogWarningAndShowUser("Invalid search area percentage specified: \nValue must be greater than or equal to 100.", "Invalid Search Area %");
					return;
				}

				Warning_Label.Text = String.Empty;
				Warning_Label.Visible = false;

				FoundText_TextBox.ForeColor = System.Drawing.Color.Black;
				MatchPercentage_TextBox.ForeColor = System.Drawing.Color.Black;
				Confidence_TextBox.ForeColor = System.Drawing.Color.Black;

				// `_point` was already saved above, so these corrected boxes reach `_point` only
				// through the `RefreshPoint` in the finally block.
				if (ResizeHorizontally_TextBox.Text == "0" || string.IsNullOrEmpty(ResizeHorizontally_TextBox.Text)) {
					ResizeHorizontally_TextBox.Text = "100";
				}

				if (ResizeVertically_TextBox.Text == "0" || string.IsNullOrEmpty(ResizeVertically_TextBox.Text)) {
					ResizeVertically_TextBox.Text = "100";
				}

				// Disposes the previous result image before it is replaced below.
				CloseViewedImage(After_ImageXView);

				ImageX regoPointImage;

				Result<RegoPointMatch> result;
				// The recognition object is disposed when the block ends, but the image returned
				// through `regoPointImage` is kept and shown in `After_ImageXView`.
				using (var pointRecognition = PointRecognitionFactory()) {
					_logger.LogTrace(string.Concat("Working Image path: ", WorkingImagePath));

					var replaceMissingSearchText = true;

					result = pointRecognition.CropAndGetPoint(_templatePage, _point, _pointIndex, new FilePageReference() { Path = WorkingImagePath, PageNumber = _pageNumber }, false, replaceMissingSearchText, out regoPointImage);
				}

				After_ImageXView.Image = regoPointImage;

				if (result.IsSuccess) {
					var regoPoint = result.Value;

					FoundText_TextBox.Text = regoPoint.Text;
					Confidence_TextBox.Text = regoPoint.Confidence.ToString();

					// Writing the found area into these boxes lets the finally block's
					// `IsValidPoint` and `RefreshPoint` save it into `_point`.
					X_TextBox.Text = regoPoint.Area.Location.X.ToString();
					Y_TextBox.Text = regoPoint.Area.Location.Y.ToString();
					W_TextBox.Text = regoPoint.Area.Size.Width.ToString();
					H_TextBox.Text = regoPoint.Area.Size.Height.ToString();

					// Character match controls apply only to OCR without regex search text.
					CharacterMatchPercentage_Label.Enabled = UseOCRRecognition_RadioButton.Checked && !UseSearchTextAsRegex_CheckBox.Checked;
					CharacterMatchPercentage_TextBox.Enabled = UseOCRRecognition_RadioButton.Checked && !UseSearchTextAsRegex_CheckBox.Checked;

					// With no search text and no ODBC lookup, OCR shows a warning and focuses the
					// search box. Otherwise, because `result.IsSuccess` holds in this branch, OK
					// is enabled.
					if (UseOCRRecognition_RadioButton.Checked) {
						CharacterMatchPercentage_TextBox.Text = Convert.ToInt32(regoPoint.MatchPercentage).ToString();

						if (String.IsNullOrWhiteSpace(SearchText_TextBox.Text) && !UseOdbcLookup_CheckBox.Checked) {
							CharacterMatchPercentage_TextBox.Text = String.Empty;
							Warning_Label.Text = "No Search Text value";
							Warning_Label.Visible = true;

							SearchText_TextBox.Focus();
						} else if (result.IsSuccess || UseOdbcLookup_CheckBox.Checked) {
							OK_Button.Enabled = true;
						} else if (string.IsNullOrWhiteSpace(FoundText_TextBox.Text)) {
							Warning_Label.Text = "Search Text not found";
							Warning_Label.Visible = true;

							FoundText_TextBox.ForeColor = System.Drawing.Color.Red;
						} else if (!UseSearchTextAsRegex_CheckBox.Checked && regoPoint.Confidence < int.Parse(MatchPercentage_TextBox.Text)) {
							Warning_Label.Text = "Character Match % too low";
							Warning_Label.Visible = true;

							CharacterMatchPercentage_TextBox.ForeColor = System.Drawing.Color.Red;
						} else if (regoPoint.Confidence <= 0) {
							Warning_Label.Text = "Confidence too low";
							Warning_Label.Visible = true;

							Confidence_TextBox.ForeColor = System.Drawing.Color.Red;
						}
					} else if (UseBCRRecognition_RadioButton.Checked) {
						// A barcode test counts only if some text was decoded.
						OK_Button.Enabled = result.IsSuccess && !string.IsNullOrWhiteSpace(regoPoint.Text);

						CharacterMatchPercentage_TextBox.Text = String.Empty;
					} else {
						// OK is enabled when the shape confidence reaches the minimum. For
						// example, with a minimum of 90 a confidence of 85 leaves OK disabled.
						OK_Button.Enabled = result.IsSuccess && !(regoPoint.Confidence < int.Parse(MinimumShapeConfidence_TextBox.Text));

						CharacterMatchPercentage_TextBox.Text = String.Empty;

						if (regoPoint.Confidence >= int.Parse(MinimumShapeConfidence_TextBox.Text)) {
							// The found area is in page coordinates, while the shown image starts
							// at the zone's top-left corner. Offsetting by (-Left, -Top) maps
							// between them: a zone at (100,50) and a match at (130,70) crop at
							// (30,20).
							using var imageProcessor = new ImageProcessor_Class(_logger);

							ImageX localImage = After_ImageXView.Image;
							// The image is detached from the view while the processor works on it,
							// then the cropped image from `ReleaseImage` is attached again.
							After_ImageXView.Image = null;

							var cropArea = regoPoint.Area;
							cropArea.Offset(-_point.Left, -_point.Top);

							imageProcessor.LoadImage(localImage);
							imageProcessor.CropImage(cropArea);
							localImage = imageProcessor.ReleaseImage();

							After_ImageXView.Image = localImage;
						}
					}
				} else {
					// Clearing the position boxes makes `IsValidPoint` return false in the finally
					// block, so `_point` keeps its earlier X/Y/W/H after a failed test.
					FoundText_TextBox.Text = string.Empty;
					Confidence_TextBox.Text = string.Empty;

					X_TextBox.Text = string.Empty;
					Y_TextBox.Text = string.Empty;
					W_TextBox.Text = string.Empty;
					H_TextBox.Text = string.Empty;

					// Only the first error message of the failed result is shown.
					Warning_Label.Text = "Point recognition failed: " + result.Errors[0].Message;

					Warning_Label.Visible = true;

					CharacterMatchPercentage_TextBox.ForeColor = System.Drawing.Color.Red;
				}
			} catch (Exception ex) {
				// Exceptions are logged only; the user sees no message for them.
				_logger.LogError("{ex}", ex);
			} finally {
				// A separate try keeps a parse exception from `IsValidPoint` or `RefreshPoint`
				// from skipping the cursor reset.
				try {
					if (IsValidPoint()) {
						RefreshPoint();
					}
				} catch (Exception ex) {
					_logger.LogError("{ex}", ex);
				}

				this.SetDefaultCursor();
			}
		}

		/// <summary>
		/// Does nothing when the control or its image is null. The view's reference is cleared
		/// after disposal so the view does not keep a disposed image.
		/// </summary>
		private static void CloseViewedImage(ImageXView? image_control)
		{
			if (image_control?.Image != null) {
				image_control.Image.Dispose();
				image_control.Image = null;
			}
		}

		/// <summary>
		/// Shows the uncropped-result preview of the zone in `Before_ImageXView`, using the
		/// template page looked up by `_pageNumber`. If the working image file is missing, the user
		/// is warned and the previous preview stays.
		/// </summary>
		private void CropAndShowPoint()
		{
			if (File.Exists(WorkingImagePath)) {
				CloseViewedImage(Before_ImageXView);

				ImageX regoPointImage;
				var templatePage = _kfi.TemplatePageByNumber(_pageNumber);
				using (var pointRecognition = PointRecognitionFactory()) {
					pointRecognition.CropAndShowPoint(templatePage, _point, new FilePageReference() { Path = WorkingImagePath, PageNumber = _pageNumber }, out regoPointImage);
				}

				Before_ImageXView.Image = regoPointImage;
			} else {
				LoggingNotification.LogWarningAndShowUser("Registration Point image path could not be found at '" + WorkingImagePath + "'", string.Empty);
			}
		}

		private void OCRLanguages_ListView_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// Clears the selection so the item's back colour reflects only its checked state:
			// light green when checked, transparent when not.
			e.Item.Selected = false;

			if (e.Item.Checked) {
				e.Item.BackColor = System.Drawing.Color.LightGreen;
			} else {
				e.Item.BackColor = System.Drawing.Color.Transparent;
			}
		}

		private void UseOdbcLookup_CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Passes OCR as the recognition type regardless of which recognition radio button is
			// selected.
			EnableDisableRecognitionControls(RecognitionTypes.OCR);
		}

		private void EditRegex_Button_Click(object sender, EventArgs e)
		{
			// The using declaration keeps the transparency effect on this form until the method
			// returns, which is after the modal editor closes.
			using var _ = new TransparentWindowEffect(this.Handle);

			// The editor is seeded with the current search text, and the search box is replaced
			// only when the editor returns OK.
			var searchRegex = new RegexEditOptions(RegexModes.Find, string.Empty, true, SearchText_TextBox.Text, false, LineEndings.CRLF);
			using var regexForm = new RegexEdit_Form(_appContext, searchRegex, _logger);

			if (regexForm.ShowRegexEditor(this) == DialogResult.OK) {
				SearchText_TextBox.Text = searchRegex.FindRegex;
			}
		}
	}
}
