/*
 * Runs recognition tests over the zones of a document template and handles the toolbar, mouse,
 * annotation and page-number events of the zone designer form. TestGroupZones and TestDataZones
 * step the viewer through the chosen pages with ChangePages, recognize each zone on the page
 * through GetFieldRecognitionResults, and collect the outcome as rows of string cells for
 * Results_Form. Before the results appear, both tests return the viewer to the page the user
 * started on. The mouse handlers share the _rubberBandActive, _multiSelecting and _justReordered
 * flags: MouseDown starts a rubberband, MouseMove resizes it and MouseUp turns it into a
 * selection, a new zone or a tool action. Most toolbar handlers only switch the tool mode with
 * ChangeMode or call a single zone or page operation.
 */
using Drarivan.NotateXpressSdk;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.WinForms;
using ImageX = Drarivan.ImagXpressSdk.ImageX;
using ImageProcessor_Class = PriraTor.Core.Imaging.ImageProcessor_Class;
using ValidOmrHits = PriraTor.Kfis.ValidOmrHits;
using BarcodeRecognition = PriraTor.Core.Recognition.Barcode.BarcodeRecognition;
using BasicKfiContext = PriraTor.Core.Kfis.Contexts.BasicKfiContext;
using FieldRecognition = PriraTor.Core.Kfis.FieldRecognition;
using FieldValidation = PriraTor.Core.Kfis.FieldValidation;
using KfiManager = PriraTor.Core.Kfis.Managers.KfiManager;
using LoggingNotification = PriraTor.Desktop.Logging.LoggingNotification;
using WinFormsConnectorUIContextFactory = PriraTor.Desktop.Integrations.Connectors.WinFormsConnectorUIContextFactory;
using DiscoveryUIServices = PriraTor.Desktop.Discovery.UI.DiscoveryUIServices;
using PriraTor.Desktop.Jobs;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class DefineZones_Form : FenveTia, IMoveZones
{
    /// <summary>
    /// Tests every OMR group on the current page or on all pages and reports one row per member
    /// field, followed by a row that checks the group's total hits. The toolbar test and close
    /// buttons are disabled while it runs, so the test cannot be started again or the form closed
    /// mid-run.
    /// </summary>
    private void TestGroupZones()
    {
        // page_number is the one-based page most recently tested; the loop raises it before each
        // page, so it starts one below the first page to test.
        int current_page = 0;
        // Zero means test all pages; any other value means test only the user's current page.
        int number_pages_to_test = 0;
        int page_number = 0;

        try
        {
            Test_ToolStripButton.Enabled = false;
            Close_Button.Enabled = false;
            Testing_Label.ForeColor = Color.Black;
            Testing_Label.Visible = true;

            int total_pages = Main_ImageXView.Image.PageCount;
            int user_page_number = _pageNumber;

            bool process_pages = true;

            // The dialog returns the index of the button pressed: 0 for Current, 1 for All Pages,
            // and anything else, including Cancel, ends the test without touching any page.
            int choice = CustomMessageBox_Dialog.ShowBasic(_appContext, this, "Test Group Zones On Which Pages?", "C&urrent",
                                                          "&All Pages", "&Cancel", CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, 2, string.Empty, _logger);

            switch (choice)
            {
                case 0:
                    //Current
                    number_pages_to_test = user_page_number;
                    page_number = user_page_number - 1;
                    break;
                case 1:
                    //All
                    number_pages_to_test = 0;
                    page_number = 0;
                    break;
                default:
                    process_pages = false;
                    break;
            }

            if (process_pages)
            {
                Cursor = Cursors.WaitCursor;

                // This count is only logged; total_groups is set again on every page to the number
                // of all groups in the template.
                int total_groups = GetGroupZonesCount(number_pages_to_test);
                _logger.LogInformation($"Groups to test = {total_groups}");

                // The header row is the first entry in results_data, so every later row is one
                // table line in Results_Form.
                string[] headers = { "Page #", TEMPLATE_MODE_GROUP, "Zone #", "Zone Name", "Engine", "Recognition Result", "After Validation", "Fill Required", "Fill Found", "Status" };
                var results_data = new List<string[]>() { headers };

                while (true)
                {
                    // Writing the page into PageNumber_TextBox before ChangePages is how the
                    // viewer is moved; the group check below compares with _pageNumber, not with
                    // page_number.
                    page_number = page_number + 1;
                    Testing_Label.Text = $"Testing page {page_number} of {total_pages}";
                    PageNumber_TextBox.Text = page_number.ToString();
                    ChangePages();

                    // has_group_zones is reset for each page only, not for each group, so once any
                    // group on the page has members, every later group on that page also gets a
                    // validation row.
                    total_groups = _kfi.OmrGroups.Count;
                    bool has_group_zones = false;
                    // Starts at -1 and is raised at the top of each pass, so the first group is 0;
                    // that zero-based index is both shown in the label and passed to
                    // GroupNameOrDefault.
                    int group_number = -1;

                    foreach (KfiOmrGroupConfiguration group in _kfi.OmrGroups)
                    {
                        group_number += 1;
                        Testing_Label.Text = $"Testing group {group_number} of {total_groups} on page {page_number}";

                        // Sum of the hits of this group's member fields; for each member
                        // GetFieldRecognitionResults adds 0 or 1.
                        int group_total_hits = 0;

                        //Zone belongs on this page?
                        if (group.GroupZonePageNumber == _pageNumber)
                        {
                            // A null Members list is treated as empty, so such a group adds no
                            // member rows.
                            int total_omr_fields = group.Members?.Count ?? 0;
                            List<int> group_members = group.Members ?? [];

                            for (int omr_field_count = 0; omr_field_count < total_omr_fields; omr_field_count++)
                            {
                                // Members hold one-based field numbers: member 5 gives index 4
                                // into _kfi.Fields and is shown as zone 5.
                                int field_number = group_members[omr_field_count] - 1;
                                KfiFieldConfiguration current_field = _kfi.Fields[field_number];

                                has_group_zones = true;
                                (string[] results, int total_hits) = GetFieldRecognitionResults(current_field);
                                group_total_hits += total_hits;

                                // The page, group name, zone number and zone name lead the row;
                                // the recognition cells are appended after them.
                                string[] placeholders = { page_number.ToString(), _kfi.GroupNameOrDefault(group_number), $"{field_number + 1}", current_field.Name };
                                string[] results_row = placeholders.Concat(results).ToArray();

                                results_data.Add(results_row);
                            }

                            if (has_group_zones)
                            {
                                //Validate the group hits
                                var valid = new ValidOmrHits(_kfi, group, _logger);
                                // Six empty cells push the required value and the "Hits Req" text
                                // to the right of the member rows' leading columns.
                                var blanks = Enumerable.Repeat(string.Empty, 6).Append(valid.ValueOrDefault()).Append("Hits Req = " + valid.ValueOrDefault());
                                // The "<%GE%>" prefix is added only when the page's hit total is
                                // not among the values Query returns; for example, 2 hits against
                                // an accepted set that lacks 2 gets the prefix.
                                string[] validation_results = blanks.Append($"{(valid.Query().Contains(group_total_hits) ? string.Empty : "<%GE%>")}Hits Found = {group_total_hits}").ToArray();
                                results_data.Add(validation_results);
                                // A single empty cell row separates one group's block from the
                                // next.
                                results_data.Add([string.Empty]);
                            }
                        }
                    }

                    // A page with no group members gets one row saying so, followed by the
                    // separator row.
                    if (!has_group_zones)
                    {
                        results_data.Add([page_number.ToString(), "No group zones defined"]);
                        results_data.Add([string.Empty]);
                    }

                    // In Current mode the first branch is never taken, because page_number already
                    // equals user_page_number after the first increment.
                    if (page_number < user_page_number && number_pages_to_test != 0)
                    {
                        continue;
                    }
                    else if (page_number >= total_pages || number_pages_to_test != 0)
                    {
                        break;
                    }
                }

                // Puts the viewer back on the page the user was on before the test moved through
                // the pages.
                PageNumber_TextBox.Text = user_page_number.ToString();
                ChangePages();

                //Show results of the tests
                using (var results_form = new Results_Form(_appContext, Results_Form.ResultsFormMode_Enum.GroupZone_Mode, results_data, _logger))
                {
                    results_form.ShowResultsDialog(this);
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure is only logged; the controls below are still restored and no results
            // form is shown.
            _logger.LogError("{ex}", ex);
        }

        // These controls are re-enabled after the try/catch, so both the normal path and an
        // exception restore them.
        Test_ToolStripButton.Enabled = true;
        Close_Button.Enabled = true;
        Testing_Label.Text = string.Empty;
        Testing_Label.Visible = false;
        Cursor = Cursors.Default;
    }

    /// <summary>
    /// Tests the data zones of the current page or of all pages and shows one row per zone with its
    /// recognition result, validated value and confidence. Unlike the group test, it uses
    /// zero-based page indexes in the loop and works out the one-based page number from them.
    /// </summary>
    private void TestDataZones()
    {
        Cursor = Cursors.WaitCursor;
        // The wait cursor and the disabled buttons are set before the try block, so they are also
        // restored after an exception is caught.
        UseWaitCursor = true;
        Test_ToolStripButton.Enabled = false;
        Close_Button.Enabled = false;
        Testing_Label.ForeColor = DATA_COLOUR;
        Testing_Label.Visible = true;

        try
        {
            //Check the current test requirements
            int total_pages = Main_ImageXView.Image.PageCount;
            int user_page_number = _pageNumber;
            int first_page_to_test = 0;
            int last_page_to_test = 0;
            int choice = 0;
            bool process_pages = true;

            using (var dialog = new CustomMessageBox_Dialog(_appContext, _logger))
            {
                List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>> buttons = [];
                buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Current", 0, "", true));
                buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&All Pages", 1, "", true));
                buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Cancel", 2, "", true));
                // The button values 0, 1 and 2 become choice; only 0 and 1 lead to testing.
                choice = dialog.ShowCustomMessageBoxDialog<int>(this, "Test Data Zones On Which Pages?",
                                                          buttons, CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, 0, 2, string.Empty);
                _logger.LogInformation("UserChoice=" + choice.ToString());

            }

            switch (choice)
            {
                case 0:
                    //Current
                    first_page_to_test = _pageNumber - 1;
                    last_page_to_test = _pageNumber - 1;
                    break;
                case 1:
                    //All
                    first_page_to_test = 0;
                    // With 4 pages the loop covers indexes 0 to 3, that is pages 1 to 4.
                    last_page_to_test = total_pages - 1;
                    break;
                default:
                    process_pages = false;
                    break;
            }

            if (process_pages)
            {
                //Set up the results array
                string[] headers = { "Page #", "Zone #", "Zone Name", "Engine", "Recognition Result", "After Validation", "Confidence Required", "Confidence Result", "Status" };
                var results_data = new List<string[]>() { headers };

                // The loop runs over zero-based indexes; actual_page is the one-based number shown
                // to the user and matched against ZonePageNumber.
                for (int page_number = first_page_to_test; page_number <= last_page_to_test; page_number++)
                {
                    int actual_page = page_number + 1;
                    Testing_Label.Text = $"Testing page {actual_page} of {total_pages}";
                    _logger.LogInformation($"Testing template page {actual_page} of {total_pages}");
                    PageNumber_TextBox.Text = actual_page.ToString();
                    // The viewer must be on the page before recognition runs, since
                    // GetFieldRecognitionResults works on the current image.
                    ChangePages();

                    bool has_data_zones = false;
                    int total_fields = _kfi.Fields.Count;
                    // TemplatePages is indexed by the zero-based page index, not by actual_page.
                    int total_omit_zones = _kfi.TemplatePages[page_number].OmitZones.Count;

                    if (total_omit_zones > 0)
                    {
                        // This notice is shown for every tested page that still has omit zones, so
                        // an All Pages run can show it several times.
                        LoggingNotification.LogInformationAndShowUser($"There are {total_omit_zones} omit zones still defined on page {actual_page}.\nIf they were just used to help define OMR zones, you might be able to delete them, to speed up processing time.", "Omit Zones Found");
                    }

                    for (int field_number = 0; field_number < total_fields; field_number += 1)
                    {
                        Testing_Label.Text = $"Testing field {field_number + 1} of {total_fields} on page {actual_page}";
                        KfiFieldConfiguration current_field = _kfi.Fields[field_number];

                        // Every field in the template is checked on every page, and only those
                        // whose one-based ZonePageNumber equals this page are tested.
                        if (current_field.ZonePageNumber == actual_page)
                        {
                            if (IsValidDataZone(current_field))
                            {
                                has_data_zones = true;
                                results_data.Add(TestZone(actual_page, field_number));
                            }
                            else
                            {
                                // A zone on this page that fails IsValidDataZone gets a one-cell
                                // row and does not count toward has_data_zones.
                                results_data.Add([$"Data Zone {field_number + 1} Not Found"]);
                            }
                        }
                    }

                    if (!has_data_zones)
                    {
                        results_data.Add([actual_page.ToString(), string.Empty, "No data zones defined"]);
                    }

                    // An empty row follows each tested page to separate the pages in the results.
                    results_data.Add([string.Empty]);
                }

                _logger.LogInformation("Test Data Zones: Completed");

                // Returns the viewer to the user's page before the results dialog opens.
                PageNumber_TextBox.Text = user_page_number.ToString();
                ChangePages();

                //Show results of the tests
                using (var results_form = new Results_Form(_appContext, Results_Form.ResultsFormMode_Enum.DataZone_Mode, results_data, _logger))
                {
                    _logger.LogInformation("Showing Results_Form");
                    results_form.ShowResultsDialog(this);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        Test_ToolStripButton.Enabled = true;
        Close_Button.Enabled = true;
        Testing_Label.Text = string.Empty;
        Testing_Label.Visible = false;
        Cursor = Cursors.Default;
        UseWaitCursor = false;
    }

    /// <summary>
    /// Builds one data-zone result row: the page number, the one-based zone number and the zone
    /// name, followed by the recognition cells. The hit count returned with those cells is dropped,
    /// since only the group test uses it.
    /// </summary>
    private string[] TestZone(int page_number, int zone_index)
    {
        KfiFieldConfiguration current_field = _kfi.Fields[zone_index];

        string[] placeholders = { page_number.ToString(), $"{zone_index + 1}", current_field.Name };
        string[] results = [.. placeholders, .. GetFieldRecognitionResults(current_field).Item1];
        return results;
    }

    /// <summary>
    /// Recognizes one field on the current image and returns the cells for its result row together
    /// with a hit count. The count is raised only in the OMR branch, so it is 0 or 1 per call. The
    /// number and meaning of the cells depend on the field's recognition type, which is why group
    /// rows and data rows differ in length.
    /// </summary>
    private (string[], int) GetFieldRecognitionResults(KfiFieldConfiguration current_field)
    {
        List<string> result = [];
        int total_hits_found = 0;

        // The image processor is created per call and disposed when the method returns.
        using var imageProcessor = new ImageProcessor_Class(ImagXpress_Control, _logger);

        // The document summary is built from the image file on disk and its page count, not from
        // the page shown in the viewer.
        int total_pages = ImageX.NumPages(ImagXpress_Control, CurrentImagePath);

        //Create the document configuration info
        var document_summary = KfiManager.CreateBasicDocumentInfo(CurrentImagePath, total_pages);

        //Create the Field information
        var kfiContext = BasicKfiContext.FromKfi(_kfi);
        // The field context is looked up by the field's own Index, so the context built from _kfi
        // must contain that index.
        var fieldContext = kfiContext.Fields[current_field.Index];

        // These factories give recognition access to discovery profiles and data-source lookups,
        // with any user interface they need tied to this form.
        var discoveryProfileFactory = DiscoveryUIServices.Instance.CreateProfileRepositoryFactoryForUI(_appContext, _logger);
        var connectorUIContext = WinFormsConnectorUIContextFactory.Create(this, _logger);
        var dataSourceLookupFactory = _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer, connectorUIContext);

        // Show normal recognition value
        var result2 = FieldRecognition.PerformRecognitionOnFieldForTesting(imageProcessor, kfiContext, fieldContext, document_summary,
                                                                     _appContext, discoveryProfileFactory,
                                                                     _placeholderReplacer, direct_to_new: true,
                                                                     dataSourceLookupFactory, _eventNotifier, _memoryServices, _logger);

        // The recognized text is passed through the field's validation, and the cleansed text
        // fills the "After Validation" column for the OCR, Discovery, ICR, MICR and legal amount
        // types.
        string validatedText = FieldValidation.ValidateRecognitionValue(kfiContext, fieldContext, _placeholderReplacer, result2.Text,
                                                                        null, _logger).CleansedText;

        if (current_field.RecognitionType == RecognitionTypes.Ocr)
        {
            result.Add("OCR");
            //Confidence required
            string conf_req = $"Conf Req = {current_field.OcrConfidenceThreshold}%";
            //Confidence found
            string conf_found = "Conf Found = n/a";
            // A confidence below the threshold gets the "<%RE%>" prefix; an equal value does not.
            // With a threshold of 80, 79 is prefixed and 80 is not.
            if (result2.Confidence < current_field.OcrConfidenceThreshold)
            {
                conf_found = $"<%RE%>Conf Found = {result2.Confidence}%";
            }
            else
            {
                conf_found = $"Conf Found = {result2.Confidence}%";
            }
            result.Add(result2.Text);
            result.Add(validatedText);
            result.Add(conf_req);
            result.Add(conf_found);
        }
        else if (current_field.RecognitionType == RecognitionTypes.Discovery)
        {
            // Discovery fields are checked against the OCR confidence threshold.
            result.Add("Discovery");
            //Confidence required
            string conf_req = $"Conf Req = {current_field.OcrConfidenceThreshold}%";
            //Confidence found
            string conf_found = "Conf Found = n/a";
            //Get the model result if it occurred
            if (!string.IsNullOrEmpty(result2.Text))
            {
                if (result2.Confidence < current_field.OcrConfidenceThreshold)
                {
                    conf_found = $"<%RE%>Conf Found = {result2.Confidence}%";
                }
                else
                {
                    conf_found = $"Conf Found = {result2.Confidence}%";
                }
            }
            result.Add(result2.Text);
            result.Add(validatedText);
            result.Add(conf_req);
            result.Add(conf_found);
        }
        else if (current_field.RecognitionType == RecognitionTypes.Icr)
        {
            result.Add("ICR");
            //Confidence required
            string conf_req = $"Conf Req = {current_field.IcrConfidenceThreshold}%";
            string conf_found;
            // ICR uses its own threshold, with the same rule that only a value strictly below it
            // is prefixed.
            if (result2.Confidence < current_field.IcrConfidenceThreshold)
            {
                conf_found = $"<%RE%>Conf Found = {result2.Confidence}%";
            }
            else
            {
                conf_found = $"Conf Found = {result2.Confidence}%";
            }
            result.Add(result2.Text);
            result.Add(validatedText);
            result.Add(conf_req);
            result.Add(conf_found);
        }
        else if (current_field.RecognitionType == RecognitionTypes.Micr)
        {
            result.Add("MICR");
            //Confidence required
            string conf_req = $"Conf Req = {current_field.MicrConfidenceThreshold}%";
            string conf_found;
            // MICR likewise uses its own threshold and marks only a confidence strictly below it.
            if (result2.Confidence < current_field.MicrConfidenceThreshold)
            {
                conf_found = $"<%RE%>Conf Found = {result2.Confidence}%";
            }
            else
            {
                conf_found = $"Conf Found = {result2.Confidence}%";
            }
            result.Add(result2.Text);
            result.Add(validatedText);
            result.Add(conf_req);
            result.Add(conf_found);
        }
        else if (current_field.RecognitionType == RecognitionTypes.Omr)
        {
            result.Add("OMR");
            // OMR rows have no validated-text cell; the fill requirement follows the recognized
            // text directly.
            result.Add(result2.Text);
            result.Add($"Fill Req = {current_field.HitFillMinimumPercentage:00.00}%");
            // The cut-off is the minimum minus the questionable margin. For example, 50 - 10 gives
            // 40: 39.9 is a Miss, 50 or above is a Hit, and from 40 up to 50 is Questionable and
            // still counts as a hit.
            if ((decimal)result2.FillPercentage < current_field.HitFillMinimumPercentage - current_field.HitFillQuestionablePercentage)
            {
                result.Add($"Fill Found = {result2.FillPercentage:00.00}%");
                result.Add("Miss");
            }
            else if ((decimal)result2.FillPercentage >= current_field.HitFillMinimumPercentage)
            {
                result.Add($"Fill Found = {result2.FillPercentage:00.00}%");
                result.Add("Hit");
                // A Hit adds 1 to the count that TestGroupZones adds to the group total.
                total_hits_found += 1;
            }
            else
            {
                result.Add($"<%RE%>Fill Found = {result2.FillPercentage:00.00}%");
                result.Add("Questionable");
                // A Questionable fill is prefixed with "<%RE%>" in its Fill Found cell but still
                // counts as a hit for the group total.
                total_hits_found += 1;
            }
        }
        else if (current_field.RecognitionType == RecognitionTypes.Barcode)
        {
            result.Add("BCR");
            result.Add(result2.Text);
            // The required barcode names come from the current job's batch header barcode types,
            // not from settings on this field.
            result.Add($"BCR Req = {string.Join(", ", BarcodeRecognition.BarcodeNamesFromTypes(_appContext.CurrentJob().BatchHeaderBarcodeTypes, _logger))}");
            result.Add($"BCR Found = {result2.BarcodeName}");
        }
        else if (current_field.RecognitionType == RecognitionTypes.LegalAmountField)
        {
            // add specific results info for legal amount field
            result.Add("LMR");
            // Legal amount fields report only the raw and validated text, with no requirement or
            // status cells.
            result.Add(result2.Text);
            result.Add(validatedText);
        }
        else
        {
            // Any other recognition type yields only the engine cell, so its row is shorter than
            // the header row.
            result.Add("NONE");
        }

        return (result.ToArray(), total_hits_found);
    }

    /// <summary>
    /// Both limits are inclusive: with the default 10 by 10, a 10 by 10 zone passes and a 10 by 9
    /// zone fails.
    /// </summary>
    private bool IsValidZoneSize(Rectangle zone_area, int minimum_zone_width = 10, int minimum_zone_height = 10)
    {
        return zone_area.Width >= minimum_zone_width && zone_area.Height >= minimum_zone_height;
    }

    private void Add_ToolStripButton_Click(object sender, EventArgs e)
    {
        ChangeToAddMode();
    }

    private void Select_ToolStripButton_Click(object sender, EventArgs e)
    {
        ChangeMode(ToolMode_Enum.Select_Mode);

        // In group mode, switching to select mode also makes AdjustGroupFocus refresh which group
        // zones can be selected.
        if (_currentTemplateMode == TemplateMode_Enum.Group_Mode)
        {
            AdjustGroupFocus();
        }
    }

    private void Ruler_ToolStripButton_Click(object sender, EventArgs e)
    {
        ChangeMode(ToolMode_Enum.Ruler_Mode);
    }

    private void Delete_ToolStripButton_Click(object sender, EventArgs e)
    {
        DeleteSelectedZones();
    }

    private void Trash_ToolStripButton_Click(object sender, EventArgs e)
    {
        ChangeMode(ToolMode_Enum.Trash_Mode);
        Trash();
    }

    private void Deskew_ToolStripButton_Click(object sender, EventArgs e)
    {
        ChangeMode(ToolMode_Enum.Deskew_Mode);
        DeskewImage();
    }

    /// <summary>
    /// Re-ordering needs at least two zones of the current template mode on the current page;
    /// otherwise the user is warned and the tool goes back to select mode.
    /// </summary>
    private void ReOrder_ToolStripButton_Click(object sender, EventArgs e)
    {
        int data_zones_found = 0;
        int group_zones_found = 0;

        ChangeMode(ToolMode_Enum.Reorder_Mode);

        //Check if enough zones to reorder
        if (_currentTemplateMode == TemplateMode_Enum.Data_Mode)
        {
            // Only the count for the active template mode is collected; the other counter stays
            // zero.
            data_zones_found = GetFieldsFromPage(_pageNumber).Count;
        }
        else if (_currentTemplateMode == TemplateMode_Enum.Group_Mode)
        {
            group_zones_found = GetGroupsFromPage(_pageNumber).Count;
        }

        //Enough Data Zones or Group Zones?
        if ((_currentTemplateMode == TemplateMode_Enum.Data_Mode && data_zones_found > 1) ||
           (_currentTemplateMode == TemplateMode_Enum.Group_Mode && group_zones_found > 1))
        {
            ChangeMode(ToolMode_Enum.Reorder_Mode);
            if (_currentTemplateMode == TemplateMode_Enum.Group_Mode)
            {
                AdjustGroupFocus(selecting: true);
            }

            ManuallyReOrderZones();
        }
        else
        {
            if (_currentTemplateMode == TemplateMode_Enum.Data_Mode)
            {
                LoggingNotification.LogWarningAndShowUser("There are not enough data zones on this page to re-order.", string.Empty);
                ChangeMode(ToolMode_Enum.Select_Mode);
            }
            else if (_currentTemplateMode == TemplateMode_Enum.Group_Mode)
            {
                LoggingNotification.LogWarningAndShowUser("There are not enough group zones on this page to re-order.", string.Empty);
                ChangeMode(ToolMode_Enum.Select_Mode);
            }
        }

        // Called on both the re-order path and the warning path, so the toolbar matches the mode
        // that was finally set.
        UpdateControls();
    }


    private void ModifyPages_ToolStripButton_Click(object sender, EventArgs e)
    {
        ChangeMode(ToolMode_Enum.ModifyPages_Mode);
        AddRemovePages();
    }

    /// <summary>
    /// The rotate menu items only pick the rotation mode; the rotation itself happens when the
    /// rotate button is clicked.
    /// </summary>
    private void Rotate90_ToolStripMenuItem_Click(object sender, EventArgs e)
    {
        ChangeMode(ToolMode_Enum.Rotate90_Mode);
    }

    private void Rotate180_ToolStripMenuItem_Click(object sender, EventArgs e)
    {
        ChangeMode(ToolMode_Enum.Rotate180_Mode);
    }

    private void Rotate270_ToolStripMenuItem_Click(object sender, EventArgs e)
    {
        ChangeMode(ToolMode_Enum.Rotate270_Mode);
    }

    private void ZoomIn_ToolStripButton_Click(object sender, EventArgs e)
    {
        // The toolbar and the context menu pass the same zoom factors, 1.25 in and 0.75 out, so
        // both zoom alike.
        ZoomIn(1.25);
    }

    private void ZoomOut_ToolStripButton_Click(object sender, EventArgs e)
    {
        ZoomOut(0.75);
    }

    private void Move_ToolStripButton_Click(object sender, EventArgs e)
    {
        ShowMoveZonesForm();
    }

    private void AdjustOMRZones_ToolStripButton_Click(object sender, EventArgs e)
    {
        AdjustOMRZones();
    }

    private void AdjustGroupZones_ToolStripButton_Click(object sender, EventArgs e)
    {
        AdjustGroupZones();
    }

    private void Modify_ToolStripButton_Click(object sender, EventArgs e)
    {
        ModifyZone();
    }

    private void Test_ToolStripButton_Click(object sender, EventArgs e)
    {
        TestZones();
    }

    /// <summary>
    /// A left click while a zone is selected opens that zone's properties instead of starting a
    /// rubberband, unless zones are being re-ordered.
    /// </summary>
    private void Main_ImageXView_MouseDown(object sender, MouseEventArgs e)
    {
        if (FirstSelectedElementIndex > -1 && !_reorderZones)
        {
            if (e.Button == MouseButtons.Left)
            {
                GetElementProperties();
                // Returning here leaves any rubberband in place; later paths clear it before
                // starting a new one.
                return;
            }
        }

        // The previous rubberband is cleared before any new one starts or the context menu opens.
        Main_ImageXView.Rubberband.Clear();

        switch (e.Button)
        {
            case MouseButtons.Left:
                //Multiselect?  (CTRL key)
                if (ModifierKeys == Keys.Control)
                {
                    // _multiSelecting stays set until MouseUp ends a rubberband with a non-zero
                    // width and height.
                    _multiSelecting = true;
                }

                if (_multiSelecting)
                {
                    // start rubberband for multiselect
                    _rubberBandActive = true;
                    Main_ImageXView.Rubberband.Enabled = true;
                    Main_ImageXView.Rubberband.Start(new Point(e.X, e.Y), false);
                }
                else
                {
                    // starting rubberband for zone
                    switch (_currentToolMode)
                    {
                        case ToolMode_Enum.Add_Mode:
                        case ToolMode_Enum.Ruler_Mode:
                            // we want to watch for rubberband mouse events
                            if (_justReordered)
                            {
                                _justReordered = false;
                                return;
                            }
                            _rubberBandActive = true;

                            Main_ImageXView.Rubberband.Enabled = true;
                            Main_ImageXView.Rubberband.Start(new Point(e.X, e.Y), false);

                            break;
                    }
                }

                break;
            case MouseButtons.Right:
                // The view's own context menu is emptied and the form's menu is shown at the click
                // point, converted to screen coordinates.
                Main_ImageXView.ContextMenuStrip.Items.Clear();
                Main_ContextMenuStrip.Show(Main_ImageXView.PointToScreen(new Point(e.Location.X, e.Location.Y)));
                break;
        }
    }


    private void Main_ImageXView_MouseMove(object sender, MouseEventArgs e)
    {
        // drawing rubber band rectangle on left mouse button down
        if ((e.Button == MouseButtons.Left) && _rubberBandActive)
        {
            if (_justReordered)
            {
                _justReordered = false;
                return;
            }
            Main_ImageXView.Rubberband.Update(new Point(e.X, e.Y));

            //Update the size information
            if (_currentToolMode == ToolMode_Enum.Ruler_Mode)
            {
                Dimensions_Label.ForeColor = Color.DarkOrange;
                Dimensions_Label.Text = $"W={Main_ImageXView.Rubberband.Dimensions.Width}px, H={Main_ImageXView.Rubberband.Dimensions.Height}px";
            }
        }
    }

    /// <summary>
    /// Completes a rubberband when the mouse button is released: a multiselect picks the zones
    /// inside it, otherwise the current tool's action is applied to it. Nothing happens while a
    /// modal form is open or zones are being re-ordered, and UpdateControls runs on every path
    /// through the finally block.
    /// </summary>
    private void Main_ImageXView_MouseUp(object sender, MouseEventArgs e)
    {
        try
        {
            //Not reordering zones?
            if (_showingModalForm == false)
            {
                _logger.LogInformation("Reordering Zones = " + _reorderZones.ToString());
                if (_reorderZones == false)
                {
                    // on click end rubberband for drawing new zones
                    if (_rubberBandActive)
                    {
                        _rubberBandActive = false;
                        // A rubberband with zero width or zero height is dropped without selecting
                        // or applying anything, but it is still cleared below.
                        if (Main_ImageXView.Rubberband.Dimensions.Height > 0)
                        {
                            if (Main_ImageXView.Rubberband.Dimensions.Width > 0)
                            {
                                if (_multiSelecting)
                                {
                                    SelectRubberbandedZones();
                                    _multiSelecting = false;
                                }
                                else
                                {
                                    ApplyRubberbandAction(_currentToolMode);
                                }
                            }
                        }
                        Main_ImageXView.Rubberband.Clear();
                    }
                    else
                    {
                        // mouse click without drawing a zone
                        // user intends to draw a zone (selected add mode)
                        if (NotateXpress_Control.Layers.Count > 0 && _currentToolMode == ToolMode_Enum.Add_Mode && e.Button == MouseButtons.Left)
                        {
                            AddZone();
                            // Setting the same mode again after AddZone puts the tool back into
                            // add mode for the next zone.
                            ChangeMode(_currentToolMode);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // cleanup
            _rubberBandActive = false;
            Cursor = Cursors.Default;
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            UpdateControls();
        }
    }


    private void Rotate_ToolStripButton_ButtonClick(object sender, EventArgs e)
    {
        // Uses the rotation chosen last from the menu; in any tool mode other than a rotate mode,
        // the button rotates by 90.
        switch (_currentToolMode)
        {
            case ToolMode_Enum.Rotate90_Mode:
                RotateImage(Rotations.Rotate_90);
                break;
            case ToolMode_Enum.Rotate180_Mode:
                RotateImage(Rotations.Rotate_180);
                break;
            case ToolMode_Enum.Rotate270_Mode:
                RotateImage(Rotations.Rotate_270);
                break;
            default:
                RotateImage(Rotations.Rotate_90);
                break;
        }
    }

    private void ObjectType_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Changes made while the form is being set up are ignored, so filling the combo box does
        // not switch template modes.
        if (_settingUpForm == false)
        {
            ChangeTemplateMode(TemplateModeFromString(ObjectType_ComboBox.Text));
            SetSelectedToolbarButton(ToolMode_Enum.Select_Mode);
            // Adding zones is allowed in every template mode except page mode.
            Add_ToolStripButton.Enabled = _currentTemplateMode != TemplateMode_Enum.Page_Mode;
            UpdateControls();
        }
    }

    private void Main_ImageXView_DoubleClick(object sender, EventArgs e)
    {
        GetElementProperties();
    }

    private void NotateXpress_Control_AnnotationSelected(object sender, AnnotationSelectedEventArgs e)
    {
        HandleZoneSelection(e.Element as RectangleTool);
    }

    private void NotateXpress_Control_AnnotationMoved(object sender, AnnotationMovedEventArgs e)
    {
        //We don't reorder
        if (_reorderZones == false)
        {
            for (int selected_annotation_index = 0; selected_annotation_index < CurrentLayer.Elements.Count; selected_annotation_index++)
            {
                Element current_element = CurrentLayer.Elements[selected_annotation_index];
                if (current_element.Selected)
                {
                    if (_configurationType == TemplateConfigurationTypes.KFI_Type)
                    {
                        ProcessAnnotationMove(current_element);
                    }
                }
            }
        }
        else
        {
            // While re-ordering, a moved zone is put back at _currentElementRectangle, so zones
            // cannot be moved during a re-order.
            if (_currentElementRectangle.Equals(e.Element.BoundingRectangle) == false)
            {
                e.Element.BoundingRectangle = _currentElementRectangle;
            }
        }
    }

    private void Close_Button_Click(object sender, EventArgs e)
    {
        // During a re-order the user must confirm closing; any answer other than Yes keeps the
        // form open.
        if (_reorderZones && MessageBox.Show("Do you want to cancel the re-order?", "Cancel?", MessageBoxButtons.YesNo) != DialogResult.Yes)
        {
            return;
        }

        // Close returns OK and Finish returns Yes, so the caller can tell which button ended the
        // form.
        DialogResult = DialogResult.OK;
        CloseForm();
    }

    private void Finish_Button_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Yes;
        CloseForm();
    }

    private void NotateXpress_Control_AnnotationEndSelected(object sender, EventArgs e)
    {
        UpdateControls();
    }

    private void Duplicate_ToolStripButton_Click(object sender, EventArgs e)
    {
        DuplicateZones();
    }

    private void NextPage_Button_Click(object sender, EventArgs e)
    {
        MoveToNextPage(true);
    }

    private void PreviousPage_Button_Click(object sender, EventArgs e)
    {
        MoveToNextPage(false);
    }

    private void PageNumber_TextBox_Leave(object sender, EventArgs e)
    {
        // An empty box defaults to page 1. Text that is not a number resets the box to the
        // current page.
        if (string.IsNullOrEmpty(PageNumber_TextBox.Text.Trim()))
        {
            PageNumber_TextBox.Text = "1";
        }

        if (!int.TryParse(PageNumber_TextBox.Text, out int requested_page))
        {
            PageNumber_TextBox.Text = _pageNumber.ToString();
        }
        else if (requested_page != _pageNumber)
        {
            ChangePages();
        }
    }

    /// <summary>
    /// Enter jumps to the typed page; any other key is passed to AllowDigitsOnly for filtering.
    /// </summary>
    private void PageNumber_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        //Did the user hit <ENTER> in the page number box?
        if (e.KeyChar == (char)Keys.Enter)
        {
            // Text that does not parse, or a page JumpToPage rejects, puts the current page number
            // back in the box.
            if (!int.TryParse(PageNumber_TextBox.Text, out int requested_page) || JumpToPage(requested_page) == false)
            {
                PageNumber_TextBox.Text = _pageNumber.ToString();
            }
        }
        else
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }
    }

    private void ZoomIn_ToolStripMenuItem_Click(object sender, EventArgs e)
    {
        ZoomIn(1.25);
    }

    private void ZoomOut_ToolStripMenuItem_Click(object sender, EventArgs e)
    {
        ZoomOut(0.75);
    }

    private void Ruler_ToolStripMenuItem_Click(object sender, EventArgs e)
    {
        ChangeMode(ToolMode_Enum.Ruler_Mode);
    }
}
