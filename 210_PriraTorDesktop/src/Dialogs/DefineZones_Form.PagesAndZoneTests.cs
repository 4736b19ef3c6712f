/*
 * Part of the form for editing zones on a multi-page template image: moving between pages (saving
 * or discarding edits to the page image), resizing, duplicating, deleting and layering zones drawn
 * on the viewer, drawing selection handles, and reading one page's fields, groups, omit zones and
 * registration points out of the shared `_kfi` configuration. The data, group and registration
 * point tests share one pattern. Each disables the Test and Close buttons, asks which pages to
 * test, and moves the viewer by writing a page number into `PageNumber_TextBox` and calling
 * `ChangePages`. It collects string rows under a header row, then returns to the starting page and
 * shows the rows in `Results_Form`. `_pageNumber`, `_currentTemplateMode`, `_contextMode` and
 * `CurrentLayer` are state shared with the rest of the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Properties;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.Utils;
using PriraTor.IO;
using PriraTor.Configurators;
using PriraTor.Core.Common.Extensions;
using PriraTor.Core.Common.Notifications;
using PriraTor.Images;
using PriraTor.Kfis;
using PriraTor.Placeholders;
using PriraTor.Recognition.Forms;
using PriraTor.Recognition.Models;

namespace PriraTor.Desktop.Dialogs
{
	///  <summary>This form is used to edit KFI template files created in the Add/Edit KFI Form.</summary>
	internal partial class DefineZones_Form : FenveTia, IMoveZones
	{
		#region Private Methods

		/// <summary>
		/// Moves the viewer to the page typed in `PageNumber_TextBox`, first settling any unsaved
		/// change to the current page image. The box text must parse as an integer, since
		/// `int.Parse` throws otherwise. Nothing at all happens while `_processingPageMove` is set.
		/// </summary>
		private void ChangePages()
		{
			int requested_page_number = int.Parse(PageNumber_TextBox.Text);

			if (!_processingPageMove)
			{
				if (_templateImageModified)
				{
					// When `_promptToSaveTemplate` is false the changes are saved without asking;
					// after a save the prompt is switched back on for the next time.
					if (!_promptToSaveTemplate || MessageBox.Show("Do you want to save the changes made you've made to the current template page image?", "Save Changes?", MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						SaveTemplatePageImageChanges();
						LoadImageToViewer(Rotations.Rotate_None);
						_promptToSaveTemplate = true;
					}
					else
					{
						// Discarding: the viewer is hidden while the image is reset. Without a
						// temp copy, only the rotation is reset. With one, the temp file is
						// overwritten from `_imageFilePath` and reloaded, so the edited copy is
						// thrown away.
						Main_ImageXView.Visible = false;
						if (string.IsNullOrEmpty(_tempImageFilePath))
						{
							ResetDocumentRotation(false);
						}
						else
						{
							ResetDocumentRotation(true);
							CloseViewedImage(Main_ImageXView);
							File.Copy(_imageFilePath, _tempImageFilePath, true);
							LoadImageToViewer(Rotations.Rotate_None);
						}

						Main_ImageXView.Visible = true;
					}
				}

				// The flag is cleared on every path, so the same change is never prompted for
				// twice.
				_templateImageModified = false;

				// Valid pages run from 1 to the image page count. For example, with 4 pages, "0"
				// and "5" give the warning and "3" is accepted. Re-entering the current page does
				// nothing, and a failed jump puts the old page number back into the box.
				if (requested_page_number > 0 && requested_page_number <= Main_ImageXView.Image.PageCount)
				{
					if (int.Parse(PageNumber_TextBox.Text) != _pageNumber)
					{
						if (!JumpToPage(int.Parse(PageNumber_TextBox.Text)))
						{
							PageNumber_TextBox.Text = _pageNumber.ToString();
						}
					}
				}
				else
				{
					LoggingNotification.LogWarningAndShowUser(string.Format("Page numbers entered must be between 1 and {0}", Main_ImageXView.Image.PageCount), "Invalid page number");
				}
			}
		}

		/// <summary>
		/// A data zone counts as defined when its rectangle passes the shared size check with no
		/// minimum offsets.
		/// </summary>
		private bool IsValidDataZone(KfiFieldConfiguration field)
		{
			return IsValidZoneSize(field.Rectangle, 0, 0);
		}

		/// <summary>
		/// Toggles resize mode for the first selected rectangle. Entering resize mode fills the
		/// zone with `RESIZE_COLOUR`, asks for new dimensions in `Resize_Form`, and resizes the
		/// zone about its centre. Leaving it makes the zone transparent again. With nothing
		/// selected, the call only works as a way out of resize mode.
		/// </summary>
		private void ResizeFields()
		{
			RectangleTool source_element = FirstSelectedElement as RectangleTool;

			if (source_element == null && _contextMode != ContextMode_Enum.Resize_Mode)
				return;

			// The mode flips on every call, so the branch below is chosen by the new mode.
			_contextMode = _contextMode == ContextMode_Enum.Resize_Mode ? ContextMode_Enum.Normal_Mode : ContextMode_Enum.Resize_Mode;

			if (_contextMode == ContextMode_Enum.Resize_Mode)
			{
				UpdateControls();
				ZoomIn_ToolStripButton.Enabled = true;
				ZoomOut_ToolStripButton.Enabled = true;
				Resize_ToolStripButton.ToolTipText = "Stop Resizing";
				_resizeSourceElement = source_element;
				source_element.BackStyle = BackStyle.Opaque;
				source_element.FillColor = RESIZE_COLOUR;

				decimal new_width = Convert.ToDecimal(_resizeSourceElement.BoundingRectangle.Width);
				decimal new_height = Convert.ToDecimal(_resizeSourceElement.BoundingRectangle.Height);

				using (Resize_Form _form = new Resize_Form(_appContext, _logger))
					_form.ShowResizeForm(this, ref new_width, ref new_height);

				// The ratios of new to old size are kept in the form's fields. For example, a
				// width of 40 resized to 60 gives 1.5.
				_widthResizePercentage = new_width / _resizeSourceElement.BoundingRectangle.Width;
				_heightResizePercentage = new_height / _resizeSourceElement.BoundingRectangle.Height;

				ResizeFieldFromCenter(_resizeSourceElement, new_width, new_height);
			}
			else
			{
				UpdateControls();
				Resize_ToolStripButton.ToolTipText = "Resize";
				_resizeSourceElement.BackStyle = BackStyle.Transparent;
				_resizeSourceElement.FillColor = Color.Transparent;
			}
		}

		/// <summary>
		/// Keeps the centre fixed by shifting the corner back by half the growth. For example,
		/// X=100 with W=40 resized to 60 gives X=100-10=90. The decimal-to-int casts truncate, so
		/// W=41 gives 99.5, stored as 99.
		/// </summary>
		private void ResizeFieldFromCenter(Element element, decimal new_width, decimal new_height)
		{
			//takes the center as the point to resize from

			Rectangle rect = element.BoundingRectangle;

			rect = new Rectangle((int)(rect.X - ((new_width - rect.Width) / 2)), (int)(rect.Y - ((new_height - rect.Height) / 2)), (int)new_width, (int)new_height);

			element.BoundingRectangle = rect;
		}

		/// <summary>
		/// Copies the selected zone onto the same page as many times as the user enters. It needs a
		/// selected element with a non-empty `UserString`, which is the key handed to
		/// `DuplicateZone`. For example, "3" makes three calls, "0" gives the greater-than-zero
		/// warning and "abc" the other warning.
		/// </summary>
		private void DuplicateZoneMultipleTimes()
		{
			string default_response = "1";
			string user_input = string.Empty;
			var user_data = FirstSelectedElement?.UserString;

			if (!string.IsNullOrEmpty(user_data))
			{
				if (InputBox_Dialog.InputBox("Enter the number of times to duplicate this zone:", default_response, ref user_input, null) == DialogResult.OK)
				{
					if (int.TryParse(user_input, out var times))
					{
						if (times > 0)
						{
							for (int i = 0; i < times; i++)
							{
								DuplicateZone(user_data, _pageNumber, _pageNumber, _kfi);
							}
						}
						else
						{
							LoggingNotification.LogWarningAndShowUser("The value entered must be a positive integer greater than zero.", string.Empty);
						}
					}
					else
					{
						LoggingNotification.LogWarningAndShowUser("The value entered must be a positive integer.", string.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Moves every element whose key starts with "G" in front of, or behind, the other zones in
		/// one step. Selection drives `BringToFront`/`SendToBack`, so everything is deselected
		/// afterwards. The layer is hidden meanwhile so the intermediate selection is not shown.
		/// </summary>
		private void AdjustGroupFocus(bool bring_to_front)
		{
			//Ensure that all group zones are not visible
			CurrentLayer.Visible = false;

			//Select all of the omr zones in the group
			foreach (Element element in CurrentLayer.Elements)
				if (element.UserString.StartsWith("G"))
					element.Selected = true;

			if (bring_to_front)
				CurrentLayer.Elements.BringToFront();
			else
				CurrentLayer.Elements.SendToBack();

			CurrentLayer.Elements.SelectAll(false);

			//Ensure that all group zones are visible
			CurrentLayer.Visible = true;
		}

		/// <summary>
		/// Walks the layer from the end so that removing an element does not shift the indices
		/// still to be visited. Only selected zones of the current template mode's type are
		/// deleted.
		/// </summary>
		private void DeleteSelectedZones()
		{
			bool template_unchanged = false;

			for (int i = CurrentLayer.Elements.Count - 1; i >= 0; i--)
			{
				Element element = CurrentLayer.Elements[i];

				if (element.Selected && ElementIsTargetZoneType(element, _currentTemplateMode))
				{
					// The first deletion passes false and every later one passes true.
					DeleteKFIZone(element as RectangleTool, template_unchanged);
					template_unchanged = true;

					//Only reset the counter if we haven't hit the end of the group.  
					//I don't understand why, but sometimes, the group appears to disappear much earlier.
					if (i > CurrentLayer.Elements.Count)
						i = CurrentLayer.Elements.Count;
				}
			}
		}

		/// <summary>
		/// Maps the element's key to a zone type and checks it against the mode. Group mode accepts
		/// both group zones and OMR template hits of unknown kind. Any other mode accepts any
		/// recognised zone type.
		/// </summary>
		private bool ElementIsTargetZoneType(Element element, TemplateMode_Enum template_mode)
		{
			var element_zone_type = ZoneKeyToZoneType(element?.UserString);

			switch (template_mode)
			{
				case TemplateMode_Enum.Data_Mode:
					return element_zone_type == ZoneType.Data_Zone;

				case TemplateMode_Enum.Rego_Mode:
					return element_zone_type == ZoneType.Rego_Point;

				case TemplateMode_Enum.Omit_Mode:
					return element_zone_type == ZoneType.Omit_Zone;

				case TemplateMode_Enum.Group_Mode:
					return (element_zone_type == ZoneType.OmrTemplateHit_Unknown
						|| element_zone_type == ZoneType.Group_Zone);

				default:
					return element_zone_type != ZoneType.Unknown;
			}
		}

		/// <summary>
		/// Combines the stored rotation with a new one using their underlying integer values. The
		/// arithmetic gives -1 to 2, and -1 is mapped to 3, so the result always lies from 0 to 3.
		/// For example, 2 and 1 give (5 % 4) - 1 = 0, and 1 and 1 give (4 % 4) - 1 = -1, which
		/// becomes 3.
		/// </summary>
		private void UpdateDocumentRotation(Rotations rotation)
		{
			int newrotation = (((int)_documentRotation) + ((int)rotation) + 2) % 4 - 1;
			newrotation = newrotation >= 0 ? newrotation : 3;
			_documentRotation = (Rotations)newrotation;
			_logger.LogInformation("Current Rotation: " + _documentRotation);
		}

		private void DrawHandles(Rectangle field_dimensions, Graphics graphics)
		{
			float handle_width = 0;
			float handle_height = 0;
			float handle_x = 0;
			float handle_y = 0;

			// The integer division runs before conversion to float, so 200/10 gives 20 and 85/10
			// gives 8.
			handle_width = field_dimensions.Width / 10;
			handle_height = field_dimensions.Height / 10;

			// Handles are square, sized from a tenth of the shorter side and clamped to 5..15. For
			// example, 200x80 gives 20 and 8, height is not larger, so 8 is kept for both sides. A
			// 40x30 field gives 4 and 3, both raised to 5.
			if (handle_height > handle_width)
			{
				handle_width = handle_width > 15 ? 15 : handle_width;
				handle_width = handle_width < 5 ? 5 : handle_width;
				handle_height = handle_width;
			}
			else
			{
				handle_height = handle_height > 15 ? 15 : handle_height;
				handle_height = handle_height < 5 ? 5 : handle_height;
				handle_width = handle_height;
			}

			using (SolidBrush handle_brush = new SolidBrush(Color.Black))
			using (Pen handle_pen = new Pen(Color.Black))
			{
				//top left
				handle_x = field_dimensions.X - (handle_width / 2f);
				handle_y = field_dimensions.Y - (handle_height / 2f);
				// Each of the eight handles sits centred on a corner or an edge midpoint, so half
				// of every handle lies outside the zone.
				graphics.DrawRectangle(handle_pen, handle_x, handle_y, handle_width, handle_height);
				graphics.FillRectangle(handle_brush, handle_x, handle_y, handle_width, handle_height);

				//top right
				handle_x = field_dimensions.X + field_dimensions.Width - (handle_width / 2f);
				handle_y = field_dimensions.Y - (handle_height / 2f);
				graphics.DrawRectangle(handle_pen, handle_x, handle_y, handle_width, handle_height);
				graphics.FillRectangle(handle_brush, handle_x, handle_y, handle_width, handle_height);

				//bottom left
				handle_x = field_dimensions.X - (handle_width / 2f);
				handle_y = field_dimensions.Y + field_dimensions.Height - (handle_height / 2f);
				graphics.DrawRectangle(handle_pen, handle_x, handle_y, handle_width, handle_height);
				graphics.FillRectangle(handle_brush, handle_x, handle_y, handle_width, handle_height);

				//bottom right
				handle_x = field_dimensions.X + field_dimensions.Width - (handle_width / 2f);
				handle_y = field_dimensions.Y + field_dimensions.Height - (handle_height / 2f);
				graphics.DrawRectangle(handle_pen, handle_x, handle_y, handle_width, handle_height);
				graphics.FillRectangle(handle_brush, handle_x, handle_y, handle_width, handle_height);

				//center left
				handle_x = field_dimensions.X - (handle_width / 2f);
				handle_y = field_dimensions.Y + (field_dimensions.Height / 2) - (handle_height / 2f);
				graphics.DrawRectangle(handle_pen, handle_x, handle_y, handle_width, handle_height);
				graphics.FillRectangle(handle_brush, handle_x, handle_y, handle_width, handle_height);

				//top center
				handle_x = field_dimensions.X + (field_dimensions.Width / 2) - (handle_width / 2f);
				handle_y = field_dimensions.Y - (handle_height / 2f);
				graphics.DrawRectangle(handle_pen, handle_x, handle_y, handle_width, handle_height);
				graphics.FillRectangle(handle_brush, handle_x, handle_y, handle_width, handle_height);

				//center right
				handle_x = field_dimensions.X + field_dimensions.Width - (handle_width / 2f);
				handle_y = field_dimensions.Y + (field_dimensions.Height / 2) - (handle_height / 2f);
				graphics.DrawRectangle(handle_pen, handle_x, handle_y, handle_width, handle_height);
				graphics.FillRectangle(handle_brush, handle_x, handle_y, handle_width, handle_height);

				//bottom center
				handle_x = field_dimensions.X + (field_dimensions.Width / 2) - (handle_width / 2f);
				handle_y = field_dimensions.Y + field_dimensions.Height - (handle_height / 2f);
				graphics.DrawRectangle(handle_pen, handle_x, handle_y, handle_width, handle_height);
				graphics.FillRectangle(handle_brush, handle_x, handle_y, handle_width, handle_height);
			}
		}

		/// <summary>
		/// Returns a new filtered list of the fields whose zone is on the given 1-based page, or an
		/// empty list when no fields exist.
		/// </summary>
		private List<KfiFieldConfiguration> GetFieldsFromPage(int page_number)
		{
			if (_kfi.Fields != null)
			{
				return _kfi.Fields.Where(f => f.ZonePageNumber == page_number).ToList();
			}

			return new List<KfiFieldConfiguration>();
		}

		private List<KfiOmrGroupConfiguration> GetGroupsFromPage(int page_number)
		{
			if (_kfi.OmrGroups != null)
			{
				// Groups are matched on their own group-zone page number, independent of their
				// member fields' pages.
				return _kfi.OmrGroups.Where(g => g.GroupZonePageNumber == page_number).ToList();
			}

			return new List<KfiOmrGroupConfiguration>();
		}

		/// <summary>
		/// Returns the page's own list object, so changes to the result change the template. Pages
		/// beyond `TemplatePages`, or a null page entry, give a new empty list instead.
		/// </summary>
		private List<OmitZoneConfiguration> GetOmitZonesFromPage(int page_number)
		{
			if (_kfi.TemplatePages.Count >= page_number && _kfi.TemplatePages[page_number - 1] != null)
			{
				return _kfi.TemplatePages[page_number - 1].OmitZones;
			}

			return new List<OmitZoneConfiguration>();
		}

		/// <summary>
		/// Same bounds rule as the omit zones: page_number is 1-based and maps to index page_number
		/// - 1.
		/// </summary>
		private List<KfiPointConfiguration> GetRegoPointsFromPage(int page_number)
		{
			if (_kfi.TemplatePages.Count >= page_number && _kfi.TemplatePages[page_number - 1] != null)
			{
				return _kfi.TemplatePages[page_number - 1].RegistrationPoints;
			}

			return new List<KfiPointConfiguration>();
		}

		#endregion Private Methods

		#region Event Handlers

		/// <summary>
		/// Runs the test for the current template mode between a switch to test mode and a switch
		/// back to select mode. Omit mode, and any other mode, has no test and only switches modes.
		/// </summary>
		private void TestZones()
		{
			UseWaitCursor = true;
			ChangeMode(ToolMode_Enum.Test_Mode);

			switch (_currentTemplateMode)
			{
				case TemplateMode_Enum.Data_Mode:
					TestDataZones();
					break;

				case TemplateMode_Enum.Group_Mode:
					TestGroupZones();
					break;

				case TemplateMode_Enum.Rego_Mode:
					TestRegoPoints();
					break;
			}

			ChangeMode(ToolMode_Enum.Select_Mode);
			UseWaitCursor = false;
		}

		private void TestRegoPoints()
		{
			int page_count;
			int user_start_page;
			int temp_start_page = 0;
			int page_limit = 0;
			bool continue_testing = true;
			int shape_confidence_level = 0;

			try
			{
				Test_ToolStripButton.Enabled = false;
				Close_Button.Enabled = false;
				Testing_Label.ForeColor = REGO_COLOUR;
				Testing_Label.Visible = true;
				page_count = Main_ImageXView.Image.PageCount;
				user_start_page = _pageNumber;

				// Choice 0 is the current page, choice 1 is every page, and anything else cancels.
				switch (CustomMessageBox_Dialog.ShowBasic(_appContext, this, "Test Registration Points On Which Pages?", "C&urrent", "&All Pages", "&Cancel", CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, 2, string.Empty, _logger))
				{
					// Current page: page_limit starts one below it, so the first increment lands
					// on it. Because temp_start_page is non-zero, the loop breaks after that page.
					case 0:
						temp_start_page = user_start_page;
						page_limit = user_start_page - 1;
						break;

					// All pages: page_limit starts at 0, so pages 1..page_count are visited. The
					// loop breaks once page_limit reaches page_count.
					case 1:
						temp_start_page = 0;
						page_limit = 0;
						break;

					default:
						continue_testing = false;
						break;
				}

				if (continue_testing)
				{
					this.Cursor = Cursors.WaitCursor;

					_logger.LogInformation(string.Format("Number of Rego Points to test = {0}", GetRegoPointCount(page_limit)));

					string[] header = new string[] { "Page #", "Point #", "Looking For", "Recognition Result" };
					List<string[]> results = new List<string[]> { header };

					while (true)
					{
						page_limit++;

						//Change page
						Testing_Label.Text = string.Format("Testing page {0} of {1}", page_limit, page_count);
						// Writing the number and calling `ChangePages` is what actually moves the
						// viewer, including any save-or-discard prompt for the page image.
						PageNumber_TextBox.Text = page_limit.ToString();
						ChangePages();

						var page_index = page_limit - 1;
						var page = _kfi.TemplatePages[page_index];

						for (int p = 0; p < page.RegistrationPoints.Count; p++)
						{
							var point = page.RegistrationPoints[p];
							// Each row begins with the page and the 1-based point number.
							// Text-analysis and barcode points then add what is searched for, or a
							// marker when the search text is empty.
							List<string> details = new List<string>() { page_limit.ToString(), string.Format("{0}", p + 1) };

							if (point.RecognitionType == RecognitionTypes.TextAnalysis)
							{
								if (string.IsNullOrEmpty(point.SearchText))
								{
									details.Add("<%SE%>");
								}
								else
								{
									details.Add(point.SearchText);
								}
							}
							else if (point.RecognitionType == RecognitionTypes.Barcode)
							{
								if (string.IsNullOrEmpty(point.SearchText))
								{
									details.Add("<%SE%>");
								}
								else
								{
									details.Add("Barcode Value = " + point.SearchText);
								}
							}

							// Points whose four edges sum to zero are reported as not found
							// without opening the editor.
							if (IsValidRegoZone(page_limit, p))
							{
								using (var regoPointForm = new KFI_RegoPoint_Form(_appContext, _eventNotifier, _logger))
								{
									// The editor works on a deep copy, which replaces the stored
									// point only when the dialog returns OK. Cancelling leaves the
									// template untouched.
									var regoPoint = point.DeepClone();

									if (regoPointForm.ShowRegoPointEditor(
										 this,
										 page_limit,
										 _kfi,
										 page,
										 regoPoint,
										 p,
										 _itemProgressFactory,
										 _placeholderReplacer,
										 _debugImageFilePath,
										 true,
										 ref shape_confidence_level) == DialogResult.OK)
									{
										page.RegistrationPoints[p] = regoPoint;
										point = regoPoint;
									}
								}

								// For shape points, the confidence returned by reference through
								// the editor is compared with the point's minimum. For example, 80
								// against a minimum of 75 reports "Shape Found".
								if (point.RecognitionType == RecognitionTypes.Shapes)
								{
									if (shape_confidence_level >= point.MinimumShapeConfidence)
									{
										details.Add("Shape Found");
									}
									else
									{
										details.Add("<%SE%>Shape Not Found");
									}
								}
								details.Add(string.Format("Rego point {0} confidence level is: {1}%", (p + 1), shape_confidence_level));
							}
							else
							{
								details.Add(string.Format("<%RE%>Rego point {0} Not Found", (p + 1)));
							}

							results.Add(details.ToArray());
						}

						// A page with no registration points still gets a row, and every page ends
						// with a blank separator row.
						if (!page.RegistrationPoints.Any())
						{
							results.Add(new string[] { page_limit.ToString(), "No Rego Points Defined" });
						}

						results.Add(new string[] { string.Empty });

						if (page_limit < user_start_page && temp_start_page != 0)
							continue;

						if (page_limit >= page_count || temp_start_page != 0)
							break;
					}

					//Return to engineer selected page number
					PageNumber_TextBox.Text = user_start_page.ToString();
					ChangePages();

					using (Results_Form form = new Results_Form(_appContext, _logger))
						form.ShowResultsDialog(this, Results_Form.ResultsFormMode_Enum.RegistrationPoints_Mode, results);
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}

			// The controls are restored after both success and a logged exception.
			Test_ToolStripButton.Enabled = true;
			Close_Button.Enabled = true;
			Testing_Label.Text = string.Empty;
			Testing_Label.Visible = false;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// A point counts as defined when Left+Right+Top+Bottom is positive, so an all-zero point
		/// is reported as missing. page_number is 1-based.
		/// </summary>
		private bool IsValidRegoZone(int page_number, int rego_zone_index)
		{
			int page_index = page_number - 1;
			KfiPointConfiguration field = _kfi.TemplatePages[page_index].RegistrationPoints[rego_zone_index];

			return (field.Left + field.Right + field.Top + field.Bottom > 0);
		}

		private void TestGroupZones()
		{
			int page_count;
			int user_start_page;
			int temp_start_page = 0;
			int page_limit = 0;
			bool continue_testing = true;

			try
			{
				Test_ToolStripButton.Enabled = false;
				Close_Button.Enabled = false;
				Testing_Label.ForeColor = Color.Black;
				Testing_Label.Visible = true;
				page_count = Main_ImageXView.Image.PageCount;
				user_start_page = _pageNumber;

				// Same page choice as the registration point test: 0 means the current page, 1
				// means all pages, and anything else cancels.
				switch (CustomMessageBox_Dialog.ShowBasic(_appContext, this, "Test Group Zones On Which Pages?", "C&urrent", "&All Pages", "&Cancel", CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, 2, string.Empty, _logger))
				{
					case 0:
						temp_start_page = user_start_page;
						page_limit = user_start_page - 1;
						break;

					case 1:
						temp_start_page = 0;
						page_limit = 0;
						break;

					default:
						continue_testing = false;
						break;
				}

				if (continue_testing)
				{
					this.Cursor = Cursors.WaitCursor;

					int total_groups = GetGroupZonesCount(temp_start_page);

					_logger.LogInformation(string.Format("Groups to test = {0}", total_groups));

					string[] header = new string[] { "Page #", TEMPLATE_MODE_GROUP, "Zone #", "Zone Name", "Engine", "Recognition Result", "After Validation", "Fill Required", "Fill Found", "Status" };
					List<string[]> results = new List<string[]> { header };

					while (true)
					{
						page_limit++;

						//Change page
						Testing_Label.Text = string.Format("Testing page {0} of {1}", page_limit, page_count);
						PageNumber_TextBox.Text = page_limit.ToString();
						ChangePages();

						// Every group is scanned on every page; only groups whose group-zone page
						// equals `_pageNumber` are tested.
						total_groups = _kfi.OmrGroups.Count;

						//Loop through all groups
						bool has_zones = false;
						int group_index = -1;

						foreach (KfiOmrGroupConfiguration omr_group in _kfi.OmrGroups)
						{
							group_index += 1;
							Testing_Label.Text = string.Format("Testing group {0} of {1} on page {2}", group_index, total_groups, page_limit);
							int omr_points_found_total = 0;

							if (omr_group.GroupZonePageNumber == _pageNumber)
							{
								int total_omrs = omr_group.Members?.Count ?? 0;
								var omrs = omr_group.Members ?? new List<int>();

								//Loop through all members
								for (int i = 0; i < total_omrs; i++)
								{
									// Members hold 1-based field numbers. For example, member 3
									// reads `_kfi.Fields[2]` and is shown as zone 3. A null member
									// list is treated as empty.
									int zone_index = omrs[i] - 1;
									var field = _kfi.Fields[zone_index];
									has_zones = true;

									var field_results = GetFieldRecognitionResults(field);

									// The points found across all member fields add up to the
									// group's hit total, which is checked below.
									omr_points_found_total += field_results.PointsFound;

									string[] details = new string[]
									{
										page_limit.ToString(),
										_kfi.GroupNameOrDefault(group_index),
										string.Format("{0}", zone_index + 1),
										field.Name
									}
									.Concat(field_results.results)
									.ToArray();

									results.Add(details);
								}

								if (has_zones)
								{
									var validString = new ValidOmrHits(_kfi, omr_group, _logger);
									// Six blank cells push the next three values under After
									// Validation, Fill Required and Fill Found. The Fill Found
									// cell gets the marker prefix when the hit total is not among
									// the counts returned by `Query()`.
									string[] checksum = Enumerable.Repeat(string.Empty, 6)
										.Append(validString.ValueOrDefault())
										.Append("Hits Req = " + validString.ValueOrDefault())
										.Append((validString.Query().Contains(omr_points_found_total) ? string.Empty : "<%GE%>") + "Hits Found = " + omr_points_found_total)
										.ToArray();
									results.Add(checksum);
									results.Add(new string[] { string.Empty });
								}
							}
						}

						if (!has_zones)
						{
							results.Add(new string[] { page_limit.ToString(), "No group zones defined" });
							results.Add(new string[] { string.Empty });
						}

						if (page_limit < user_start_page && temp_start_page != 0)
							continue;

						if (page_limit >= page_count || temp_start_page != 0)
							break;
					}

					//Return to engineer selected page number
					PageNumber_TextBox.Text = user_start_page.ToString();
					ChangePages();

					using (Results_Form form = new Results_Form(_appContext, _logger))
						form.ShowResultsDialog(this, Results_Form.ResultsFormMode_Enum.GroupZone_Mode, results);
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}

			// The controls are restored after both success and a logged exception.
			Test_ToolStripButton.Enabled = true;
			Close_Button.Enabled = true;
			Testing_Label.Text = string.Empty;
			Testing_Label.Visible = false;
			this.Cursor = Cursors.Default;
		}

		private void TestDataZones()
		{
			this.Cursor = Cursors.WaitCursor;
			this.UseWaitCursor = true;
			Test_ToolStripButton.Enabled = false;
			Close_Button.Enabled = false;
			Testing_Label.ForeColor = DATA_COLOUR;
			Testing_Label.Visible = true;

			try
			{
				int page_count = Main_ImageXView.Image.PageCount;
				int user_start_page = _pageNumber;
				int temp_start_page = 0;
				int page_limit = 0;
				int user_choice = 0;
				bool continue_testing = true;

				// Unlike the other two tests, this one builds its buttons explicitly and reads the
				// returned value: 0 means current, 1 means all, and 2 means cancel.
				using (CustomMessageBox_Dialog cmb = new CustomMessageBox_Dialog(_appContext, _logger))
				{

					List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>> messageBoxButtons = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>>();
					messageBoxButtons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Current", 0, "", true));
					messageBoxButtons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&All Pages", 1, "", true));
					messageBoxButtons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Cancel", 2, "", true));

					user_choice = cmb.ShowCustomMessageBoxDialog<int>(this, "Test Data Zones On Which Pages?", messageBoxButtons, CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, 0, 2, string.Empty);

					_logger.LogInformation("UserChoice=" + user_choice);
				}

				switch (user_choice)
				{
					// Bounds here are 0-based page indexes with an inclusive upper limit. The
					// current page p gives a single pass at p-1. All pages gives 0..page_count-1;
					// for example, 3 pages give indexes 0, 1 and 2, shown as pages 1 to 3.
					case 0:
						temp_start_page = _pageNumber-1;
						page_limit = _pageNumber-1;
						break;

					case 1:
						temp_start_page = 0;
						page_limit = page_count-1;
						break;

					default:
						continue_testing = false;
						break;
				}

				if (continue_testing)
				{
					string[] header = new string[] { "Page #", "Zone #", "Zone Name", "Engine", "Recognition Result", "After Validation", "Confidence Required", "Confidence Result", "Status" };
					List<string[]> results = new List<string[]> { header };

					for (int pageCtr = temp_start_page; pageCtr <= page_limit; pageCtr++)
					{
						// page_number is 1-based and differs from kfi page indexer
						int page_number = pageCtr + 1;

						Testing_Label.Text = string.Format("Testing page {0} of {1}", page_number, page_count);
						_logger.LogInformation(string.Format("Testing template page {0} of {1}", page_number, page_count));

						//Change page
						PageNumber_TextBox.Text = page_number.ToString();
						ChangePages();

						//Loop through all zones
						bool has_zone = false;
						int zone_count = _kfi.Fields.Count;
						// Omit zones are read by the 0-based index, and the user is told of them
						// once for each page that has any.
						int omit_count = _kfi.TemplatePages[pageCtr].OmitZones.Count;

						if (omit_count > 0) 
						{
							// remind user that omit zones are on page, and could cause issues for Data recognition.
							LoggingNotification.LogInformationAndShowUser($"There are {omit_count} omit zones still defined on page {page_number}.\nIf they were just used to help define OMR zones, you might be able to delete them, to speed up processing time.", "Omit Zones Found");
						}

						// All fields are scanned and only those whose zone page equals this page
						// are tested. A field whose rectangle fails the size check still produces
						// a one-cell row.
						for (int fieldCtr = 0; fieldCtr < zone_count; fieldCtr++)
						{
							Testing_Label.Text = string.Format("Testing field {0} of {1} on page {2}", fieldCtr+1, zone_count, page_number);

							KfiFieldConfiguration field = _kfi.Fields[fieldCtr];

							if (field.ZonePageNumber == page_number)
							{
								if (IsValidDataZone(field))
								{
									has_zone = true;

									results.Add(TestZone(page_number, fieldCtr));
								}
								else
								{
									//data zone not found
									//Still send a result to the user
									results.Add(new string[] { string.Format("Data Zone {0} Not Found", fieldCtr + 1) });
								}
							}
						}

						// A page with no testable data zone gets a placeholder row, and each page
						// ends with a blank separator row.
						if (!has_zone)
						{
							//no zones found on this page.
							results.Add(new string[] { page_number.ToString(), string.Empty, "No data zones defined" });
						}

						results.Add(new string[] { string.Empty });
					} //End Loop through pages

					_logger.LogInformation("Test Data Zones: Completed");

					//Return to engineer selected page number
					PageNumber_TextBox.Text = user_start_page.ToString();
					ChangePages();

					using (Results_Form form = new Results_Form(_appContext, _logger))
					{
						_logger.LogInformation("Showing Results_Form");
						form.ShowResultsDialog(this, Results_Form.ResultsFormMode_Enum.DataZone_Mode, results);
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
			}

			// The controls are restored after both success and a logged exception, as in the group
			// and registration point tests.
			Test_ToolStripButton.Enabled = true;
			Close_Button.Enabled = true;
			Testing_Label.Text = string.Empty;
			Testing_Label.Visible = false;
			this.Cursor = Cursors.Default;
			this.UseWaitCursor = false;
		}

		/// <summary>
		/// Builds one result row: page number, 1-based zone number and field name, followed by the
		/// recognition result cells for that field. zone_index is the 0-based position in
		/// `_kfi.Fields`.
		/// </summary>
		private string[] TestZone(int page_number, int zone_index)
		{
			KfiFieldConfiguration field = _kfi.Fields[zone_index];
			var results = GetFieldRecognitionResults(field);

			return new string[]
			{
				page_number.ToString(),
				string.Format("{0}", zone_index + 1),
				field.Name
			}
			.Concat(results.results)
			.ToArray();
		}

		#endregion Event Handlers
	}
}
