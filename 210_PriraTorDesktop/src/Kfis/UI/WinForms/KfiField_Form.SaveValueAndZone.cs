/*
 * Copies the value and zone settings from this field editing form into CurrentField.
 * SaveValueSettings and SaveZoneSettings each read check boxes, combo boxes and text boxes and
 * assign the matching CurrentField properties in order. Numeric text boxes are first passed to
 * FormUtil.SetTextBoxIfBlank with a default, then parsed with int.Parse. On any exception a method
 * logs it and returns false, so properties assigned before the failing line keep their new values
 * and later ones keep their old values.
 */
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Common;
using Microsoft.Extensions.Logging;
using System.Drawing;
using System.Windows.Forms;
#pragma warning disable CS1591
namespace PriraTor.Desktop.Kfis.UI.WinForms;
using PriraTor.Desktop.UI.WinForms;
using Logging;
using OI.KFI;
using OI.KFI.Abstractions;
using System;
using static System.String;

internal partial class KfiField_Form : FenveTia
{
	/// <summary>
	/// Returns true only when every assignment succeeds. For example, "abc" in a numeric box makes
	/// int.Parse throw FormatException, which is logged and turned into false.
	/// </summary>
	private bool SaveValueSettings()
	{
		try
		{
			// Unboxing SelectedValue throws when nothing is selected (null) or when the value is
			// not a boxed int, so this line can end the save early.
			CurrentField.PreviousValueField = (int)PreviousFieldToCopy_ComboBox.SelectedValue;
			CurrentField.WindowTitle = WindowTitle_TextBox.Text;
			CurrentField.PositionInFile = EntryInDataFile_TextBox.Text;

			// A blank sequence number is saved as 0, and the parse below reads the box's text
			// after this default is applied.
			FormUtil.SetTextBoxIfBlank(SequenceNo_TextBox, "0");
			CurrentField.FieldSequenceNumber = int.Parse(SequenceNo_TextBox.Text);
			CurrentField.IncrementSequenceAfterDoc = IncrementAfterDoc_CheckBox.Checked;
			CurrentField.IncrementSequenceAfterBatch = IncrementAfterBatch_CheckBox.Checked;
			// The enum is built from SelectedIndex, so the combo's item order must match the
			// enum's numeric values. With no selection, the index is -1 and is stored as an
			// undefined enum value without error.
			CurrentField.ReadVariableType = (FieldVariableTypes)ReadVariableType_ComboBox.SelectedIndex;
			CurrentField.ReadFromGlobalVariable = ReadGlobalVariable_ComboBox.SelectedIndex;
			// Both free-text extraction fields go through ConvertPlaceholdersToShortFormat before
			// storing, as the custom image file name does in SaveZoneSettings.
			CurrentField.CustomExtractCharacters =
				ConvertPlaceholdersToShortFormat(CustomExtract_TextBox.Text);
			CurrentField.LimitExtractValueRegex =
				ConvertPlaceholdersToShortFormat(LimitExtractValueRegex_TextBox.Text);

			// Blank mask bounds default to columns 1 and 255, so an empty pair stores the range 1
			// to 255.
			FormUtil.SetTextBoxIfBlank(ColumnMaskStart_TextBox, "1");
			CurrentField.MaskStartColumn = int.Parse(ColumnMaskStart_TextBox.Text);
			FormUtil.SetTextBoxIfBlank(ColumnMaskEnd_TextBox, "255");
			CurrentField.MaskEndColumn = int.Parse(ColumnMaskEnd_TextBox.Text);
			CurrentField.KeepLeftOf = KeepLeftOf_TextBox.Text;
			CurrentField.KeepRightOf = KeepRightOf_TextBox.Text;

			FormUtil.SetTextBoxIfBlank(KeepLeftNumber_TextBox, "0");
			CurrentField.KeepLeftChars = int.Parse(KeepLeftNumber_TextBox.Text);
			FormUtil.SetTextBoxIfBlank(KeepRightNumber_TextBox, "0");
			CurrentField.KeepRightChars = int.Parse(KeepRightNumber_TextBox.Text);
			FormUtil.SetTextBoxIfBlank(ExtractItem_TextBox, "0");
			CurrentField.ExtractItem = int.Parse(ExtractItem_TextBox.Text);
			// A blank split delimiter defaults to a single backslash.
			FormUtil.SetTextBoxIfBlank(SplitDelimiter_TextBox, @"\");
			CurrentField.SplitDelimiter = SplitDelimiter_TextBox.Text;
			FormUtil.SetTextBoxIfBlank(IncrementBy_TextBox, "0");
			CurrentField.IncrementValueBy = int.Parse(IncrementBy_TextBox.Text);

			// This compares the stored flag with the check box, so it must run before the next
			// assignment overwrites ReusePreviousFieldValue. Only a change from on to off clears
			// Retain and RetainedValue.
			if (CurrentField.ReusePreviousFieldValue && !ReusePreviousValue_CheckBox.Checked)
			{
				CurrentField.Retain = false;
				CurrentField.RetainedValue = Empty;
			}

			CurrentField.ReusePreviousFieldValue = ReusePreviousValue_CheckBox.Checked;
			FormUtil.SetTextBoxIfBlank(IncrementItBy_TextBox, "0");
			CurrentField.IncrementPreviousValueBy = int.Parse(IncrementItBy_TextBox.Text);
			CurrentField.FieldToAddToReusePreviousValue = IncrementFromField_ComboBox.SelectedIndex;

			CurrentField.UseBarcode = Barcode1Value1_CheckBox.Checked;
			CurrentField.UseBarcode2 = Barcode1Value2_CheckBox.Checked;
			CurrentField.UseDoc2Barcode = Barcode2Value1_CheckBox.Checked;
			CurrentField.UseDoc2Barcode2 = Barcode2Value2_CheckBox.Checked;

			CurrentField.UseBatchHeaderBarcode = Batch1Barcode1_CheckBox.Checked;
			CurrentField.UseBatchHeaderBarcode2 = Batch1Barcode2_CheckBox.Checked;
			CurrentField.UseTodaysDate = CurrentDate_CheckBox.Checked;
			CurrentField.UseCurrentTime = CurrentTime_CheckBox.Checked;
			CurrentField.UseBrowseDialogDirectoryName = UseSubfolderName_CheckBox.Checked;
			return true;
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
			return false;
		}
	}

	/// <summary>
	/// Same contract as SaveValueSettings: true on success, and on failure the exception is logged,
	/// false is returned and earlier assignments stay in place.
	/// </summary>
	private bool SaveZoneSettings()
	{
		try
		{
			CurrentField.ZoneCoordinates = FixedCoordinates_RadioButton.Checked;
			CurrentField.ZoomInOnZone = ZoomInOnZone_CheckBox.Checked;
			CurrentField.HideZoneFromOperator = DontDisplayBlueRectangle_CheckBox.Checked;
			FormUtil.SetTextBoxIfBlank(Page_TextBox, "0");
			CurrentField.ZonePageNumber = int.Parse(Page_TextBox.Text);

			FormUtil.SetTextBoxIfBlank(Left_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(Top_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(Right_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(Bottom_TextBox, "0");
			// FromLTRB derives size from the edges. For example, 10, 20, 110, 70 gives width 100
			// and height 50, while a right edge below the left gives a negative width without
			// error.
			CurrentField.Rectangle = Rectangle.FromLTRB(int.Parse(Left_TextBox.Text),
				int.Parse(Top_TextBox.Text), int.Parse(Right_TextBox.Text),
				int.Parse(Bottom_TextBox.Text));

			FormUtil.SetTextBoxIfBlank(OverrideZonePage_TextBox, "0");
			FormUtil.SetTextBoxIfBlank(SearchToPageNumber_TextBox, "0");
			CurrentField.ZoneMoveToPageNumber = int.Parse(OverrideZonePage_TextBox.Text);
			CurrentField.ZoneSearchToPageNumber = int.Parse(SearchToPageNumber_TextBox.Text);
			CurrentField.ZoneLocatedRelativeToCorner = PositionRelativeToCorner_CheckBox.Checked;
			CurrentField.EnablePositionIsRelativeTo = PositionRelativeToZone_CheckBox.Checked;

			// The flags are OR-ed together, so ticking both boxes stores AllowHorizontalMove |
			// AllowVerticalMove, and ticking neither stores NoMove.
			var directions = ZoneMovementDirections.NoMove;
			if (MoveZoneHorizontally_CheckBox.Checked)
			{
				directions |= ZoneMovementDirections.AllowHorizontalMove;
			}

			if (MoveZoneVertically_CheckBox.Checked)
			{
				directions |= ZoneMovementDirections.AllowVerticalMove;
			}
			CurrentField.ZoneMovementDirection = directions;

			// Negative selected values are clamped, so -1 is stored as 0. A null SelectedValue
			// still throws here.
			CurrentField.PositionRelativeToZone =
				Math.Max((int)PositionRelativeToZone_ComboBox.SelectedValue, 0);
			CurrentField.BlackoutZoneOn1stOutputFile = BlackoutOn1stOutputFile_CheckBox.Checked;
			CurrentField.BlackoutZoneOn2ndOutputFile = BlackoutOn2ndOutputFile_CheckBox.Checked;

			CurrentField.UseZoneAsImage = OutputAsSeparateImage_CheckBox.Checked;
			CurrentField.ZoneImageOutputPath = FieldImageOutputPath_TextBox.Text;
			// Stores the combo's displayed text, whereas the next line stores the file name
			// combo's index.
			CurrentField.ZoneImageOutputType = FieldImageOutputType_ComboBox.Text;
			CurrentField.ImageFilename = FieldImageFileName_ComboBox.SelectedIndex;
			CurrentField.ExpandZoneImageToWholePage = ExpandToWholePage_CheckBox.Checked;
			CurrentField.EditZoneImageInSecondaryViewer = EditInSecondaryViewer_CheckBox.Checked;
			CurrentField.ZoneImageViewerCaption = ViewerCaption_TextBox.Text;
			FormUtil.SetTextBoxIfBlank(ZoneBorderOffset_TextBox, "0");
			CurrentField.ZoneImageBorderOffset = int.Parse(ZoneBorderOffset_TextBox.Text);

			FormUtil.SetTextBoxIfBlank(FieldImageMinSizeInBytes_TextBox, "0");
			var minImageSize = int.Parse(FieldImageMinSizeInBytes_TextBox.Text);
			CurrentField.ZoneImageMinimumFileSize = minImageSize;
			var imagePath = ConvertPlaceholdersToShortFormat(FieldImageCustomFileName_TextBox.Text);
			CurrentField.ZoneImageCustomFileName = imagePath;
			return true;
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
			return false;
		}
	}
}
