/*
 * Handles the template, OMR group, integration and exception-routing tabs of the KFI editing
 * dialog, all working on the in-memory copy _kfiCopy that ApplyAndSaveCurrentKfi or SaveAll
 * persist. The resize handler rescales every zone and recognition setting on the chosen template
 * pages by new DPI over old DPI, rewrites those pages in the template's TIFF, then reloads the
 * view and saves. The integration methods run in a fixed order: LoadEDRMSTab clears state and
 * finds the integration, LoadIntegrationConnectionProperties picks which connection settings are
 * shown, and RefreshAuthenticationOptions reads that choice to decide whether token management is
 * offered. Group and exception handlers save pending grid edits first, open a modal dialog, then
 * refresh the lists and the controls that depend on them.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Images;
using PriraTor.Core.Integrations;
using PriraTor.Core.IO;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Landing;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.TagHelpers;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Types;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Exif;
using PriraTor.Images.Exif.Drarivan;
using PriraTor.Kfis;
using PriraTor.Windows.WinForms;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Collections.Extensions;
using ApplicationException = PriraTor.Core.Exceptions.ApplicationException;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Form : FenveTia
    {
        /// <summary>
        /// Changes the resolution of one or all template pages. Input is validated before anything
        /// is touched. After the page choice, each page's zones are scaled in _kfiCopy, its image
        /// is re-rendered into a temp TIFF and swapped into the template file, and only then is its
        /// stored resolution updated. Finally the file is compacted and moved back over itself, the
        /// view is reloaded, and the KFI is saved.
        /// </summary>
        private void Resize_Button_Click(object sender,
            EventArgs e)
        {
            // Both bounds are 1-based page numbers and are overwritten by the page choice below;
            // on cancel they are never used.
            int start_page = 1;
            int end_page = 1;
            // Per-page target resolutions, indexed by page number minus start_page.
            List<int> hrs = new List<int>();
            List<int> vrs = new List<int>();

            // The file behind the viewer is the template TIFF that is rewritten page by page and
            // finally replaced in place.
            var temp_filename = Template_ImageXView.Image.Filename;

            try
            {
                // The combo shows 1-based page numbers, so page 1 maps to TemplatePages[0]; a
                // non-numeric entry throws here and is handled by the catch below.
                var template_page_index = int.Parse(TemplatePageNumber_ComboBox.Text) - 1;
                var template = _kfiCopy.TemplatePages[template_page_index];
                // One temp path is reused for every page's render and then for the compacted
                // output, so it is deleted before each write.
                var path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);

                // When parsing fails, hr is 0 and is rejected the same way as a value below 1; the
                // handler returns before anything has been changed.
                if (!int.TryParse(HR_TextBox.Text, out var hr) || hr < 1)
                {
                    LoggingNotification.LogWarningAndShowUser($"Invalid HR value of '{hr}' detected.\n\nValid values are > 1 (300 dpi is optimal for recognition engines)");
                    HR_TextBox.Focus();
                    return;
                }

                if (!int.TryParse(VR_TextBox.Text, out var vr) || vr < 1)
                {
                    LoggingNotification.LogWarningAndShowUser($"Invalid VR value of '{vr}' detected.\n\nValid values are > 1 (300 dpi is optimal for recognition engines)");
                    VR_TextBox.Focus();
                    return;
                }

                // Only the page shown in the combo is compared, even when all pages are chosen
                // later.
                if (template.HorizontalResolution == hr && template.VerticalResolution == vr)
                {
                    LoggingNotification.LogWarningAndShowUser("Horizontal and Vertical resolution has not been changed. Please update these values before resizing");
                    HR_TextBox.Focus();
                    return;
                }

                // The returned value is the zero-based position of the pressed button among the
                // three labels.
                var result = CustomMessageBox_Dialog.ShowBasic(
                    _appContext,
                    this,
                    "Resize Which Pages?",
                    "&All Pages",
                    "C&urrent",
                    "&Cancel",
                    CustomMessageBox_Dialog.CustomMessageBoxIcons.Question,
                    2,
                    String.Empty,
                    _logger);
                
                // 0 selects every page, 1 only the displayed one; cancelling or closing restores
                // the text boxes to the page's stored resolution and leaves the template
                // untouched.
                switch (result)
                {
                    case 0:
                        start_page = 1;
                        end_page = _kfiCopy.TemplatePages.Count;
                        break;
                    case 1:
                        start_page = int.Parse(TemplatePageNumber_ComboBox.Text);
                        end_page = start_page;
                        break;
                    default:
                        HR_TextBox.Text = template.HorizontalResolution.ToString();
                        VR_TextBox.Text = template.VerticalResolution.ToString();
                        return;
                }

                // The finally block resets the cursor on both success and failure.
                Cursor = Cursors.WaitCursor;

                for (int page_index = start_page;
                     page_index <= end_page;
                     page_index++)
                {
                    // One entry is added per page, so hrs[page_index - start_page] maps page
                    // start_page to element 0. Every page gets the same hr/vr; the lists only keep
                    // that mapping consistent.
                    hrs.Add(hr);
                    vrs.Add(vr);

                    // Page numbers in the loop are 1-based, so the page object is at page_index -
                    // 1.
                    var template_page = _kfiCopy.TemplatePages[page_index - 1];

                    // The factor is new DPI over the page's current DPI. For example, 200 to 300
                    // dpi gives 1.5, so a zone left of 400 becomes 600. The page's stored
                    // resolution must still be the old value here, which is why it is updated only
                    // after this page's image has been replaced.
                    double horizontal_factor = Convert.ToDouble(hr) / template_page.HorizontalResolution;
                    double vertical_factor = Convert.ToDouble(vr) / template_page.VerticalResolution;

                    // Convert the original field coordinates, scaled to the new template size:
                    for (int field_index = 0; field_index < _kfiCopy.Fields.Count; field_index++)
                    {
                        var field = _kfiCopy.Fields[field_index];
                        // Only fields zoned on this page are scaled here; fields on other selected
                        // pages are scaled in their own iteration with that page's factors.
                        if (field.ZonePageNumber != page_index) // Check if this field is on the current page.
                            continue;

                        // A zone whose four edges sum to zero is treated as not drawn and keeps
                        // its rectangle and settings unchanged.
                        if (field.ZoneLeft + field.ZoneTop + field.ZoneBottom + field.ZoneRight > 0) // Check if zone has actually been drawn
                        {
                            // The rectangle is rebuilt from the stored edges multiplied by the
                            // factors, with casts truncating toward zero; at 1.5, a right edge of
                            // 1001 becomes 1501 and a top of 333 becomes 499.
                            field.Rectangle = Rectangle.FromLTRB((int)(field.ZoneLeft * horizontal_factor),
                                (int)(field.ZoneTop * vertical_factor),
                                (int)(field.ZoneRight * horizontal_factor),
                                (int)(field.ZoneBottom * vertical_factor));

                            // Widths, horizontal line lengths and comb spacing and thickness scale
                            // with the horizontal factor; heights and vertical line lengths with
                            // the vertical factor, so each setting keeps the same physical size in
                            // inches. A width of 7 at factor 1.5 becomes 10 after truncation.
                            field.ZoneRemoveLineLteWidthPixels = (int)(field.ZoneRemoveLineLteWidthPixels * horizontal_factor);
                            field.RemoveHLinesMinLength = (int)(field.RemoveHLinesMinLength * horizontal_factor);
                            field.RemoveVLinesMinLength = (int)(field.RemoveVLinesMinLength * vertical_factor);
                            field.CombRemovalHeight = (int)(field.CombRemovalHeight * vertical_factor);
                            field.CombRemovalSpacing = (int)(field.CombRemovalSpacing * horizontal_factor);
                            field.CombRemovalThickness = (int)(field.CombRemovalThickness * horizontal_factor);
                            field.IcrMinimumCharacterHeight = (int)(field.IcrMinimumCharacterHeight * vertical_factor);
                            field.IcrMaximumCharacterHeight = (int)(field.IcrMaximumCharacterHeight * vertical_factor);

                        }
                    }

                    // Convert the original group coordinates, scaled to the new template size:
                    for (int group_index = 0; group_index < _kfiCopy.OmrGroups.Count; group_index++)
                    {
                        // Groups carry their own page number and are filtered the same way as
                        // fields.
                        var group = _kfiCopy.OmrGroups[group_index];

                        if (group.GroupZonePageNumber != page_index)
                            continue;

                        // Here a drawn zone is judged by a non-empty rectangle rather than by the
                        // edge sum used for fields.
                        if (!group.Rectangle.IsEmpty) // Check if zone has actually been drawn
                        {
                            // Group rectangles are rebuilt from the GroupZone edges with the same
                            // truncating casts.
                            group.Rectangle = Rectangle.FromLTRB((int)(group.GroupZoneLeft * horizontal_factor),
                                (int)(group.GroupZoneTop * vertical_factor),
                                (int)(group.GroupZoneRight * horizontal_factor),
                                (int)(group.GroupZoneBottom * vertical_factor));
                        }
                    }

                    // Convert the original omit zone coordinates, scaled to the new template size:
                    for (int rect_index = 0; rect_index < template_page.OmitZones.Count; rect_index++)
                    {
                        // Omit zones and registration points belong to the page object itself, so
                        // no page filter is needed.
                        var omit = template_page.OmitZones[rect_index];
                        if (!omit.Rectangle.IsEmpty) // Check if zone has actually been drawn
                        {
                            omit.Rectangle = Rectangle.FromLTRB((int)(omit.Left * horizontal_factor),
                                (int)(omit.Top * vertical_factor),
                                (int)(omit.Right * horizontal_factor),
                                (int)(omit.Bottom * vertical_factor));
                        }
                    }

                    // Convert the original registration point coordinates, scaled to the new template size:
                    for (int point_index = 0; point_index < template_page.RegistrationPoints.Count; point_index++)
                    {
                        var point = template_page.RegistrationPoints[point_index];
                        if (!point.Rectangle.IsEmpty) // Check if zone has actually been drawn
                        {
                            point.Rectangle = Rectangle.FromLTRB((int)(point.Left * horizontal_factor),
                                (int)(point.Top * vertical_factor),
                                (int)(point.Right * horizontal_factor),
                                (int)(point.Bottom * vertical_factor));

                            // Both line-removal thresholds of a registration point scale by the
                            // horizontal factor.
                            point.RemoveLinesLongerThan =
                                (int)(point.RemoveLinesLongerThan * horizontal_factor);
                            point.RemoveLinesThinnerThan =
                                (int)(point.RemoveLinesThinnerThan * horizontal_factor);
                        }
                    }

                    // The page is loaded from the template file at its current position; earlier
                    // iterations leave positions unchanged because each replacement keeps the page
                    // count the same.
                    using (var image = ImageX.FromFile(ImagXpress_Control,
                               temp_filename,
                               page_index))
                    {
                        using (var processor = new Drarivan.ImagXpressSdk.Processor(ImagXpress_Control,
                                   image))
                        {
                            // Make sure no file already exists:
                            File.Delete(path);

                            // Target resolution for this page, read back from the per-page lists.
                            var dpi = new Dpi()
                            {
                                Horizontal = hrs[page_index - start_page],
                                Vertical = vrs[page_index - start_page]
                            };

                            // The processor wraps the loaded page image and the target dpi is
                            // passed in both of the dpi arguments.
                            ResolutionChanger.EnsureImageResolutionIsWithinRange(
                                processor,
                                dpi,
                                dpi,
                                _logger);

                            // Save the new image with the correct tags...
                            var imagXTagWriter = new ImageXTagWriter(image,
                                _logger);
                            // ...the current datetime...
                            imagXTagWriter.UpdateTag(new DateTimeTagValueUpdateValidator(DateTime.Now));
                            // ...and the software is...
                            imagXTagWriter.UpdateTag(
                                new SoftwareTagValueUpdateValidator(
                                    ApplicationInstance.ApplicationInfo.ApplicationName
                                    + " "
                                    + ApplicationInstance.ApplicationInfo.MajorAndMinorVersion));

                            // Save options start from a TIFF fallback and are then narrowed by the
                            // bit depth that BitDepthForSaving reports for this image.
                            var save_options = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff)
                                .SelectSaveOptions(new BitDepthForSaving(image)
                                                       .Query());
                            // The single-page TIFF written here is the source for the insert
                            // below.
                            image.Save(path,
                                save_options);

                            // Inserting the new page at page_index pushes the old page to
                            // page_index + 1, which the next call removes, so the page count and
                            // the positions of all other pages stay the same.
                            ImageX.InsertPage(
                                ImagXpress_Control,
                                path,
                                temp_filename,
                                page_index);
                            
                            ImageX.DeletePage(
                                ImagXpress_Control,
                                temp_filename,
                                page_index + 1);

                            // The stored resolution changes only now, so the scale factors above
                            // were computed from the old values.
                            template_page.HorizontalResolution = hrs[page_index - start_page];
                            template_page.VerticalResolution = vrs[page_index - start_page];
                        }
                    }
                }

                // The temp path is freed so compaction can write its output there.
                File.Delete(path);

                // Compact the file: from (although deleted pages have already been compacted):
                ImageX.CompactFile(ImagXpress_Control,
                    temp_filename,
                    path);

                // Delete the original image and move the new image into place:
                File.Delete(temp_filename);
                // File.Move throws if the destination exists, hence the delete of the template
                // file just before.
                File.Move(path,
                    temp_filename);

                // Refresh the image and update all registration zones ready for saving:
                int display_page = int.Parse(TemplatePageNumber_ComboBox.Text);
                // Page dimensions are read from the rewritten file so the viewer's load size
                // follows the new resolution.
                var imageInfo = ImageInfoQuery.GetImageInfo(ImagXpress_Control, temp_filename, display_page, _logger);
                // The image is loaded at eight times its pixel width and height with aspect ratio
                // kept and anti-aliasing on; a 2480 by 3508 page loads at 19840 by 28064.
                LoadOptions lo = new LoadOptions
                {
                    MaintainAspectRatio = true,
                    LoadResizeAntiAlias = true,
                    Resize = new Size(imageInfo.ImageWidth * 8, imageInfo.ImageHeight * 8)
                };
                this.Template_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, temp_filename, display_page, lo);
                // Inches make the view read the image resolution as dots per inch.
                this.Template_ImageXView.Image.Resolution.Units = GraphicsUnit.Inch;

                // Persists the scaled zones and new page resolutions held in _kfiCopy.
                ApplyAndSaveCurrentKfi();

                LoggingNotification.LogInformationAndShowUser("The Template Page(s) have been resized.\n\nAll Data, group, omit and registration zones have been adjusted to match the new template page size. \nLine Removal, Comb Removal and Min/Max Character settings have also been adjusted. \n\nImage quality may be slightly degraded due to the resize (if you are concerned by this, then re-import the template from one scanned at that desired resolution). After resizing it is recommended that you retest your template page(s) to make sure they still run okay.");
            }
            catch (Exception ex)
            {
                ((ILogger)_logger).LogError(ex, ex.ToString(), (object[])Array.Empty<object>());
                // Pages handled before the exception already have scaled zones and rewritten
                // images in the template file, while the compaction and move after the loop may
                // not have run.
                LoggingNotification.LogWarningAndShowUser("The Template Page(s) could not be fully resized. Pages resized before the error keep their new resolution.\n\nPlease check the zones on your template page(s) before resizing again.");
            }
            finally
            {
                // This also runs after the early returns inside the try.
                Cursor = Cursors.Default;
            }
        }

        private void SaveAlignment_Button_Click(object sender,
            EventArgs e)
        {
            // Delegates entirely to SaveTemplatePage.
            SaveTemplatePage();
        }

        /// <summary>
        /// Rebuilds the integration tab whenever the selected integration changes.
        /// </summary>
        private void EDRMS_ComboBox_SelectedIndexChanged(object sender,
            EventArgs e)
        {
            try
            {
                // Skipped while _isLoading is true, so selection changes made during loading do
                // not trigger a rebuild or the integration lookups it performs.
                if (!_isLoading)
                {
                    LoadEDRMSTab();
                }
            }
            catch (Exception ex)
            {
                ((ILogger)_logger).LogError(ex, ex.ToString(), (object[])Array.Empty<object>());
            }
        }

        /// <summary>
        /// Resets the connection UI and all four connection-state fields, then, if an integration
        /// type is selected and found, builds the connection category: a profile lookup, a
        /// dynamic-name text box and the integration's own settings. Any exception is logged and
        /// leaves the tab reset or partly built.
        /// </summary>
        private void LoadEDRMSTab()
        {
            try
            {
                // Everything is hidden and cleared first so an empty or unknown integration type
                // leaves no grid rows, auth options or settings from the previous choice.
                PluginsServerSettings_GroupBox.Text = "Server Settings";
                PluginsServerSettings_GroupBox.Visible = false;
                Plugins_PropertyGrid.Clear();
                _authenticationPresenter.Clear();

                // The combo's value is the integration type key; null or empty means no
                // integration and the tab stays blank.
                string integration_type = (string)EDRMS_ComboBox.SelectedValue;
                _currentIntegration = null;
                _currentConnectionSettings = null;
                _connectionProfileSettings = null;
                _localConnectionSettings = null;

                if (!string.IsNullOrEmpty(integration_type))
                {
                    var integrationContext = CreateIntegrationContext();

                    // The lookup is restricted to KFI integrations; null means the type is not
                    // found under that filter and only an error is logged.
                    _currentIntegration = _appContext.Integrations.GetIntegration(
                        _appContext,
                        integration_type,
                        integrationContext,
                        IntegrationFilters.Kfi);

                    if (_currentIntegration != null)
                    {
                        PluginsServerSettings_GroupBox.Text = _currentIntegration.Name + " Server Settings";
                        PluginsServerSettings_GroupBox.Visible = true;

                        // Returns the profiles offered for this integration plus the one matching
                        // the KFI's profile reference.
                        var (findProfiles, selectedProfile) = _connectionProfilesHelper.GetProfilesAndSelectionForTarget(_currentIntegration.Id,
                            _kfiCopy.ConnectionProfileReference);
                        // Keyed by Uid ignoring case, so a Uid differing only in case resolves to
                        // the same profile; ToDictionary throws on Uids that collide this way,
                        // which the catch below logs.
                        _connectionProfileItems = findProfiles.ToDictionary(p => p.Uid, p => p, StringComparer.InvariantCultureIgnoreCase);

                        // The dynamic name comes from the KFI's profile reference and is filled in
                        // only for a dynamic selection; otherwise the text box starts empty.
                        string connection_profile_dynamic_name = selectedProfile.IsDynamic
                            ? _kfiCopy.ConnectionProfileReference.Name
                            : string.Empty;

                        Plugins_PropertyGrid.AddCategory(CONNECTION_CATEGORY_ID, _currentIntegration.Name + " connection details");
                        // The lookup shows each profile's DisplayName, stores its Uid and starts
                        // on the selected profile's Uid; the None item's Uid is passed as well.
                        Plugins_PropertyGrid.Properties.AddLookupProperty(CONNECTION_PROFILE_PROPERTY_ID,
                            CONNECTION_CATEGORY_ID,
                            "Use connection settings from a global connection profile",
                            findProfiles,
                            nameof(ConnectionProfileItem.DisplayName),
                            nameof(ConnectionProfileItem.Uid),
                            selectedProfile.Uid,
                            ConnectionProfileItem.None.Uid,
                            true,
                            CONNECTION_PROFILE_PROPERTY_ID);
                        // The text box gets selectedProfile.IsDynamic, matching the visibility
                        // LoadIntegrationConnectionProperties then sets for this row.
                        Plugins_PropertyGrid.Properties.AddTextProperty(DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID,
                            CONNECTION_CATEGORY_ID,
                            "Dynamically resolve the connection profile by name during processing",
                            connection_profile_dynamic_name,
                            string.Empty,
                            TextBoxValidations.None,
                            "Dynamic Profile Name",
                            selectedProfile.IsDynamic);

                        // Must come after both properties exist, since it looks up the
                        // dynamic-name property by id and adds to the same category.
                        LoadIntegrationConnectionProperties(selectedProfile);
                    }
                    else
                    {
                        ((ILogger)_logger).LogError("Integration type '" + integration_type + "' does not exist");
                    }
                }
            }
            catch (Exception ex)
            {
                ((ILogger)_logger).LogError(ex, ex.ToString(), (object[])Array.Empty<object>());
            }
        }

        /// <summary>
        /// Decides whether the OAuth token button appears: only when an integration is loaded and
        /// the settings being shown are the local ones.
        /// </summary>
        private void RefreshAuthenticationOptions()
        {
            // Delete it out if we've got it already, else creating it can duplicate it:
            Plugins_PropertyGrid.Properties.DeleteProperty(MANAGE_OAUTH_TOKEN_PROPERTY_ID);

            // The check passes when LoadIntegrationConnectionProperties assigned the local
            // settings to _currentConnectionSettings, which it does for no profile, a dynamic
            // profile and a profile that does not resolve; it fails when a resolved connection
            // profile's settings are shown.
            if (_currentIntegration is not null 
                && _currentConnectionSettings == _localConnectionSettings) // Only allow auth if the settings are not inherited from Connection Profiles
            {
                _authenticationPresenter.Load(_currentIntegration,
                    CreateIntegrationContext(),
                    _localConnectionSettings);

                // The button sits in the connection category created in LoadEDRMSTab, with
                // _authenticationPresenter.IsSupported as its last argument.
                Plugins_PropertyGrid.Properties.AddButtonProperty(MANAGE_OAUTH_TOKEN_PROPERTY_ID,
                    CONNECTION_CATEGORY_ID,
                    string.Empty,
                    "Manage",
                    "OAuth Token",
                    _authenticationPresenter.IsSupported);
            }
            else
            {
                // Clearing the presenter when profile settings are shown keeps no token state from
                // an earlier local load.
                _authenticationPresenter.Clear();
            }
        }

        /// <summary>
        /// Chooses which connection settings the grid shows for the selected profile item and sets
        /// _localConnectionSettings, _connectionProfileSettings and _currentConnectionSettings to
        /// match. Only the None choice leaves the settings enabled; dynamic, resolved and
        /// unresolved profiles all show disabled settings.
        /// </summary>
        private void LoadIntegrationConnectionProperties(ConnectionProfileItem connection_profile_item)
        {
            // The dynamic-name row is shown only for a dynamic choice.
            Plugins_PropertyGrid[DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID].Visible = connection_profile_item.IsDynamic;

            var integrationContext = CreateIntegrationContext();

            // Local settings are always loaded from the KFI, even when a profile is selected, so
            // the dynamic and unresolved-profile paths can show them and
            // RefreshAuthenticationOptions can compare against them.
            var local_container = new ConnectionSettingsContainerBuilder()
                .ForKfi(_kfiCopy);

            _localConnectionSettings = _currentIntegration.LoadConnectionSettings(integrationContext, local_container);

            // Resolve settings
            if (connection_profile_item.IsNone) // Local connection settings
            {
                _currentConnectionSettings = _localConnectionSettings;
            }
            else if (connection_profile_item.IsDynamic) // Dynamic connection settings (local to Integration)
            {
                // Show the local connection settings but disable them, pending runtime resolution
                _localConnectionSettings
                    ?.ToList()
                    .ForEach(setting => setting.Enabled = false);

                _currentConnectionSettings = _localConnectionSettings;
            }
            else // Connection Profile (global Integration across difference distributions)
            {
                // The profile Uid is looked up among the application's configured profiles,
                // following aliases; null means it does not resolve to a profile.
                var connectionProfileConfiguration = new ConnectionProfileLookup(_appContext.AppConfig.ConnectionProfiles)
                    .FindAndResolveAlias(connection_profile_item.Uid);

                if (connectionProfileConfiguration is not null)
                {
                    var profile_container = new ConnectionSettingsContainerBuilder()
                        .ForConnectionProfile(connectionProfileConfiguration);

                    // Settings come from the profile's stored configuration, read through the same
                    // integration as the local ones.
                    _connectionProfileSettings = _currentIntegration.LoadConnectionSettings(integrationContext, profile_container);

                    // Disabled so the profile's values are shown but not edited from this KFI; the
                    // null-conditional skips this when no settings were loaded.
                    _connectionProfileSettings
                        ?.ToList()
                        .ForEach(setting => setting.Enabled = false);

                    _currentConnectionSettings = _connectionProfileSettings;
                }
                else
                {
                    // Fall back to the local connection settings, disabled
                    _localConnectionSettings
                        ?.ToList()
                        .ForEach(setting => setting.Enabled = false);

                    _currentConnectionSettings = _localConnectionSettings;
                }
            }

            // Now that what we show / edit is determined, we can load those settings in:
            IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(Plugins_PropertyGrid, 
                _currentConnectionSettings, 
                _logger,
                CONNECTION_PREFIX, 
                CONNECTION_CATEGORY_ID);

            // Runs last because it compares _currentConnectionSettings with
            // _localConnectionSettings, both set above.
            RefreshAuthenticationOptions();
        }

        /// <summary>
        /// Creates a new OMR group through the group dialog, then fits its zone to its member
        /// fields and refreshes both grids.
        /// </summary>
        private void NewGroup_Button_Click(object sender,
            EventArgs e)
        {
            try
            {
                int[] field_indices = Array.Empty<int>();
                string[] field_names = Array.Empty<string>();

                // Pending grid edits are written to _kfiCopy first, since the dialog reads
                // _kfiCopy and both grids are rebuilt afterwards.
                SaveAll(false, false); // Save changes first, we're about to regenerate the grid...

                DialogResult dlg_result;
                using (var groupForm = new KFI_OMRGroup_Form(_appContext, _logger))
                {
                    // The group index passed is the current group count, one past the last
                    // existing group; after OK the new group is taken to be at Count - 1, as used
                    // below.
                    dlg_result = groupForm.ShowOmrGroupDialog(this,
                        _kfiCopy,
                        _kfiCopy.OmrGroups.Count,
                        ref field_indices,
                        ref field_names,
                        Fields_DataGridView.RowCount);
                }
                if (dlg_result == DialogResult.OK)
                {
                    // The dialog may return field names by ref; each one is written to the name
                    // cell of the grid row at the same position i.
                    if (field_indices != null)
                    {
                        for (int i = 0; i < field_indices.Length; i++)
                        {
                            Fields_DataGridView.Rows[i].Cells[FIELD_NAME_COLUMN_INDEX].Value = field_names[i];
                        }
                    }

                    // Fits the last group, the one just added.
                    FitGroupAreaToMemberFields(_kfiCopy.OmrGroups.Count - 1);

                    // Refresh both lists...
                    RefreshOmrGridMaintainingScroll();
                    RefreshFieldsGridMaintainingScroll();

                    // Scrolls the group list to the new group.
                    OMRGroups_ListView.EnsureVisible(_kfiCopy.OmrGroups.Count - 1);
                    NewGroup_Button.Focus();
                }
            }
            catch (Exception ex)
            {
                ((ILogger)_logger).LogError(ex, ex.ToString(), (object[])Array.Empty<object>());
            }
        }

        /// <summary>
        /// Sets a group's rectangle from its member fields: a member met while the group rectangle
        /// is empty supplies both page number and rectangle, and each later member intersects it.
        /// For example, members at left-top-right-bottom (0,0,100,50) and (20,10,120,60) give
        /// (20,10,100,50); if an intersection comes out empty, the next member starts the rectangle
        /// again. Errors, including out-of-range indices, are logged rather than thrown to the
        /// caller.
        /// </summary>
        private void FitGroupAreaToMemberFields(int group_index)
        {
            try
            {
                // Valid indexes are 0 to Count - 1.
                if (group_index >= _kfiCopy.OmrGroups.Count || group_index <= -1)
                {
                    throw new ArgumentOutOfRangeException($"KFI OMR Group index {group_index} was outside the bounds of the Groups array");
                }
                else
                {
                    var group = _kfiCopy.OmrGroups[group_index];
                    
                    // A group with no members, or a null member list, keeps its current rectangle.
                    if (group.Members?.Any() ?? false)
                    {
                        for (int i = 0; i < group.Members.Count; i++)
                        {
                            // Members are stored 1-based, so member 1 is Fields[0].
                            var fieldIndex = group.Members[i] - 1;
                            if (fieldIndex >= _kfiCopy.Fields.Count)
                                throw new ArgumentOutOfRangeException($"KFI Field index {fieldIndex} was outside the bounds of the Fields array");
                                
                            var field = _kfiCopy.Fields[fieldIndex];

                            if (group.Rectangle.IsEmpty)
                            {
                                group.GroupZonePageNumber = field.ZonePageNumber;
                                group.Rectangle = field.Rectangle;
                            }
                            else
                            {
                                group.Rectangle = Rectangle.Intersect(group.Rectangle, field.Rectangle);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ((ILogger)_logger).LogError(ex, ex.ToString(), (object[])Array.Empty<object>());
            }
        }

        private void EditGroup_Button_Click(object sender,
            EventArgs e)
        {
            EditSelectedGroup();
        }

        /// <summary>
        /// Opens the group dialog once for each selected group in turn, then refreshes the group
        /// list and reselects the same rows.
        /// </summary>
        private void EditSelectedGroup()
        {
            // Saves before the selection is read, so edits made in the grids reach _kfiCopy before
            // any dialog opens.
            SaveAll(false, false); // Save changes first, we're about to regenerate the grid...

            if (OMRGroups_ListView.SelectedItems.Count > 0)
            {
                // Selected positions are copied out before any dialog runs, so the set reselected
                // after the refresh is the one the user picked.
                int[] selected_items = Enumerable
                    .Range(0, OMRGroups_ListView.Items.Count)
                    .Where(i => OMRGroups_ListView.Items[i].Selected)
                    .ToArray();
                foreach (int j in selected_items)
                {
                    using (var groupForm = new KFI_OMRGroup_Form(_appContext, _logger))
                    {
                        int[] field_indices = Array.Empty<int>();
                        string[] field_names = Array.Empty<string>();

                        // Each dialog edits group j of _kfiCopy; cancelling one dialog still moves
                        // on to the next selected group.
                        if (groupForm.ShowOmrGroupDialog(
                            this,
                            _kfiCopy,
                            j,
                            ref field_indices,
                            ref field_names,
                            Fields_DataGridView.Rows.Count) == DialogResult.OK)
                        {
                            if (field_indices != null)
                            {
                                for (int i = 0; i < field_indices.Length; i++)
                                {
                                    Fields_DataGridView.Rows[i].Cells[FIELD_NAME_COLUMN_INDEX].Value =
                                        field_names[i];
                                }
                            }
                        }
                    }
                }

                // The refresh follows all dialogs; the captured positions are then reselected,
                // which relies on the refreshed list keeping the same order and count.
                RefreshOmrGridMaintainingScroll();

                foreach (int i in selected_items)
                {
                    OMRGroups_ListView.Items[i].Selected = true;
                }
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("Please select a group to edit");
            }
        }

        /// <summary>
        /// Opens one dialog for settings across all groups, with the button disabled while it runs
        /// so it cannot be pressed again.
        /// </summary>
        private void EditAllGroups_Button_Click(object sender,
            EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                EditAllGroups_Button.Enabled = false;

                SaveAll(false, true); // Save changes first, we're about to regenerate the grid...

                int group_count = _kfiCopy.OmrGroups.Count;

                // With no groups the dialog is not shown and the user is warned instead.
                if (group_count > 0)
                {
                    using (var groupSettingsForm = new GroupSettings_Form(_appContext, 
                               _logger))
                    {
                        var result = groupSettingsForm.ShowGroupSettingsDialog(this, 
                            _kfiCopy, 
                            group_count);
                        if (result == DialogResult.OK)
                        {
                            RefreshOmrGridMaintainingScroll();
                        }
                    }
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("There are no Group zones for this page",
                        ApplicationInstance.ApplicationInfo.ApplicationName);
                }
            }
            catch (Exception ex)
            {
                ((ILogger)_logger).LogError(ex, ex.ToString(), (object[])Array.Empty<object>());
            }
            finally
            {
                EditAllGroups_Button.Enabled = true;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Deletes the selected groups after a confirmation; the list is refreshed only if at least
        /// one was removed.
        /// </summary>
        private void DeleteGroup_Button_Click(object sender,
            EventArgs e)
        {
            SaveAll(false, false); // Save changes first, we're about to regenerate the grid...

            if (OMRGroups_ListView.SelectedItems.Count > 0)
            {
                bool did_delete = false;
                if (MessageBox.Show("Are you sure you want to delete the selected group(s)?",
                    "Delete OMR Group",
                    MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Walks from the last item down so removing group i does not shift the indexes
                    // of selected items still to be visited; list position i is used as the group
                    // index.
                    for (int i = OMRGroups_ListView.Items.Count - 1; i >= 0; i--)
                    {
                        if (OMRGroups_ListView.Items[i].Selected)
                        {
                            _kfiCopy.DeleteGroup(i, _logger);
                            did_delete = true;
                        }
                    }
                }

                if (did_delete)
                {
                    RefreshOmrGridMaintainingScroll();
                }
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("Please select a group to delete.");
            }
        }

        /// <summary>
        /// Turns on auto-advance for the fields and auto-submit for the last one, then tells the
        /// user.
        /// </summary>
        private void ApplyFieldFlowAutomation_Button_Click(object sender,
            EventArgs e)
        {
            EnableFieldFlowAutomation(true);
            LoggingNotification.LogInformationAndShowUser("Field Flow Automation Applied");
        }

        /// <summary>
        /// Sets the flow flags on every field: a field whose Index is below Count - 1 moves to the
        /// next field when enable_automation is true, and any other field submits the document
        /// instead. With three fields of Index 0, 1 and 2, fields 0 and 1 auto-advance and field 2
        /// auto-submits; with false, every flag is cleared.
        /// </summary>
        private void EnableFieldFlowAutomation(bool enable_automation)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                for (int i = 0; i < _kfiCopy.Fields.Count; i++)
                {
                    var field = _kfiCopy.Fields[i];
                    if (field.Index < _kfiCopy.Fields.Count - 1) // Enable flows to all but the last field
                    {
                        field.AutoMoveToNextField = enable_automation;
                        field.AutoSubmitDocument = false;
                    }
                    else
                    {
                        field.AutoMoveToNextField = false;
                        field.AutoSubmitDocument = enable_automation;
                    }
                }
            }
            catch (Exception ex)
            {
                ((ILogger)_logger).LogError(ex, ex.ToString(), (object[])Array.Empty<object>());
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            // Set outside the try, so settings are marked changed even if the loop threw part way.
            _kfiSettingsChanged = true;
        }

        private void RemoveFieldFlowAutomation_Button_Click(object sender,
            EventArgs e)
        {
            EnableFieldFlowAutomation(false);
            LoggingNotification.LogInformationAndShowUser("Field Flow Automation Removed");
        }

        private void EditExceptionJobData_Button_Click(object sender,
            EventArgs e)
        {
            EditExceptionRouting(ExceptionTypes_Enum.DataExceptions);
        }

        /// <summary>
        /// Lets the user choose which jobs data or registration exceptions are rerouted to, and
        /// writes the choice into the matching list view.
        /// </summary>
        private void EditExceptionRouting(ExceptionTypes_Enum exception_type)
        {
            try
            {
                // Route names come from configured jobs and are naturally sorted ignoring case, so
                // "Job 2" sorts before "Job 10"; a null list becomes empty and leads to the
                // warning below.
                var jobList = _appContext.AppConfig.Jobs.RouteToNames();
                var routeToOptions = jobList?.NaturalSort(System.StringComparison.CurrentCultureIgnoreCase) ?? Enumerable.Empty<string>();
                
                if (routeToOptions.Any())
                {
                    using (var choose_form = new ChooseFromList_Form(_appContext, _logger))
                    {
                        ListView e_job;
                        string list_label;
                        // Any value other than DataExceptions selects the registration-exception
                        // list.
                        if (exception_type == ExceptionTypes_Enum.DataExceptions)
                        {
                            e_job = DataExceptions_ListView;
                            list_label = "Job types to reroute data exceptions to";
                        }
                        else
                        {
                            e_job = RegoExceptions_ListView;
                            list_label = "Job types to reroute rego exceptions to";
                        }
                        // All options plus the list view's current values are passed in; the list
                        // view is refilled only on OK.
                        if (choose_form.ShowChooseFromListForm(
                            list_label,
                            string.Empty,
                            routeToOptions,
                            e_job.Values(),
                            true,
                            string.Empty,
                            out IEnumerable<string> choices,
                            this,
                            ApplicationInstance.ApplicationInfo.ApplicationName) == DialogResult.OK)
                        {
                            e_job.Fill(choices, true);
                        }
                    }
                    
                    // Runs after the dialog whatever its result, so the checkbox states always
                    // match the list counts.
                    EnableExceptionControls();
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("There are no other jobs available. Please create another job", "No Jobs Found");
                }
            }
            catch (Exception ex)
            {
                ((ILogger)_logger).LogError(ex, ex.ToString(), (object[])Array.Empty<object>());
            }
        }

        /// <summary>
        /// Ties the auto-reroute and hide-zone options to list size: each is enabled only when
        /// exactly one target job is listed, and unchecked otherwise so a disabled box never stays
        /// checked.
        /// </summary>
        private void EnableExceptionControls()
        {
            AutoRerouteDataExceptionsOnFirstError_CheckBox.Enabled = (DataExceptions_ListView.Items.Count == 1);
            AutoRerouteDataExceptionsOnSubmit_CheckBox.Enabled = (DataExceptions_ListView.Items.Count == 1);
            HideZones_CheckBox.Enabled = (DataExceptions_ListView.Items.Count == 1);
            
            if (DataExceptions_ListView.Items.Count != 1)
            {
                AutoRerouteDataExceptionsOnFirstError_CheckBox.Checked = false;
                AutoRerouteDataExceptionsOnSubmit_CheckBox.Checked = false;
                HideZones_CheckBox.Checked = false;
            }

            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Enabled = (RegoExceptions_ListView.Items.Count == 1);

            if (RegoExceptions_ListView.Items.Count != 1)
            {
                AutoRerouteRegoExceptionsOnFirstError_CheckBox.Checked = false;
            }
        }

        private void EditJobExceptionRego_Button_Click(object sender,
            EventArgs e)
        {
            EditExceptionRouting(ExceptionTypes_Enum.RegoPointExceptions);
        }

        private void AlignmentNone_RadioButton_CheckedChanged(object sender,
            EventArgs e)
        {
            EnableDisableTemplateControls();
        }

        private void AlignmentUseRegoPoints_RadioButton_CheckedChanged(object sender,
            EventArgs e)
        {
            EnableDisableTemplateControls();
        }

        /// <summary>
        /// Enables the registration-point controls and their rerouting controls only when alignment
        /// uses registration points.
        /// </summary>
        private void EnableDisableTemplateControls()
        {
            RegoPoints_FlowLayoutPanel.Enabled = AlignmentUseRegoPoints_RadioButton.Checked;
            JobTypesToRerouteData_Label.Enabled = AlignmentUseRegoPoints_RadioButton.Checked;
            RegoExceptions_ListView.Enabled = AlignmentUseRegoPoints_RadioButton.Checked;
            EditJobExceptionRego_Button.Enabled = AlignmentUseRegoPoints_RadioButton.Checked;
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Enabled = AlignmentUseRegoPoints_RadioButton.Checked;

            // Turning registration points off empties the rego reroute list, so those targets are
            // dropped rather than kept hidden.
            if (!AlignmentUseRegoPoints_RadioButton.Checked)
            {
                RegoExceptions_ListView.Items.Clear();
            }
        }

        /// <summary>
        /// Makes the two data-exception modes exclusive one way: checking on-first-error clears
        /// on-submit, while checking on-submit does not clear on-first-error here.
        /// </summary>
        private void AutoRerouteDataExceptionsOnFirstError_CheckBox_CheckedChanged(object sender,
            EventArgs e)
        {
            if (AutoRerouteDataExceptionsOnFirstError_CheckBox.Checked)
            {
                AutoRerouteDataExceptionsOnSubmit_CheckBox.Checked = false;
            }
        }
    }
}
