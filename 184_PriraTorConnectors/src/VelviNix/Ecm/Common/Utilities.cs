/*
 * Helper routines for an ECM connector that fetch lists from the ECM client, show a chooser or
 * search form, and turn the user's choice into text stored in a field or setting. A chosen object
 * becomes an object reference of the form "description -obj$ID id". BuildObjectReference writes
 * it, and the GetIdFrom and GetDescriptionFrom readers split it back apart. Several such strings,
 * or several create-task entries, are joined with " || ". Create-task options round-trip through
 * "Field=value;" text via CreateTaskOptionsToString and GetCreateTaskOptionsFromString. Every
 * Browse, Select and Show method catches exceptions, logs them and returns an error result instead
 * of throwing.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using PriraTor.Connectors.VelviNix.Ecm.Settings;
using PriraTor.Connectors.VelviNix.Ecm.UI.Forms;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using MemberInfo = PriraTor.Connectors.VelviNix.Ecm.Library.Models.MemberInfo;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.Common
{
    /// <summary>
    /// Static-only helper class with no state beyond the two delimiter constants, so its methods
    /// can be called in any order.
    /// </summary>
    internal class Utilities
    {
        /// <summary>
        /// Separates the display text from the ID inside one reference. The builders put a space on
        /// each side, as in "Finance -obj$ID 42", and the readers trim those spaces after
        /// splitting.
        /// </summary>
        private const string OBJECT_ID_DELIMITER = "-obj$ID";
        /// <summary>
        /// Separates several references or create-task entries held in one string. The surrounding
        /// spaces are part of the delimiter, so a bare "||" is not split.
        /// </summary>
        private const string DOCUMENT_INDEXES_DELIMITER = " || ";

        /// <summary>
        /// Reverse of SplitDocumentIndexesString: ["A -obj$ID 1", "B -obj$ID 2"] becomes "A -obj$ID
        /// 1 || B -obj$ID 2". Null or an empty array gives an empty string, not null.
        /// </summary>
        internal static string JoinDocumentIndexStrings(string[] document_index_strings)
        {
            if (document_index_strings == null || document_index_strings.Length == 0)
            {
                return "";
            }
            return string.Join(DOCUMENT_INDEXES_DELIMITER, document_index_strings);
        }

        /// <summary>
        /// Blank or whitespace-only input returns null rather than an empty array, so callers must
        /// check for null. Empty pieces, such as those produced by a doubled delimiter, are
        /// dropped.
        /// </summary>
        internal static string[] SplitDocumentIndexesString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            return value.Split(new string[] { DOCUMENT_INDEXES_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Reads the product version stamped on the file of the assembly containing this code,
        /// located through its path on disk.
        /// </summary>
        internal static string GetPluginFileVersion()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
        }

        /// <summary>
        /// Lets the user pick one classification and returns it as an object reference. A failed
        /// fetch returns the fixed text "No classes found", without the client's message.
        /// </summary>
        internal static EcmClientResult<string> BrowseClassifications(IContext context, IEcmClient client, string caption, IntPtr owner_handle)
        {
            try
            {
                context.Logger.LogInformation("Getting classifications");
                // get class list from server
                EcmClientResult<IList<ClassificationInfo>> class_result = client.GetClasses();
                if (!class_result.Success)
                {
                    return EcmClientResult<string>.Error("No classes found");
                }
                // sort classes
                var sorted_list = class_result.Value.OrderBy(i => i.Abbrev);
                // create the array of choice for display
                var choice_display_items = sorted_list?.Select((i) => i.Abbrev.ToUpper() + " - " + i.Name)?.ToArray();
                // Null means nothing is preselected in the chooser.
                IEnumerable<int> preselected_items = null;
                // The index overload of the chooser returns positions in the display array.
                // Because that array was built from sorted_list, a position maps straight back to
                // the matching record. Only the first selected index is used, and OK with nothing
                // chosen is treated like cancel.
                if (context.GetService<IFormTools>().ShowChooseFromListForm(caption, "", choice_display_items, preselected_items, false, out IEnumerable<int> selected_items, null, owner_handle) == ActionResult.OK
                    && selected_items.Any())
                {
                    // sorted_list is a deferred OrderBy, so ElementAt sorts again. OrderBy is
                    // stable, so it yields the same order the display items were built from.
                    var select_classification = sorted_list.ElementAt(selected_items.First());
                    // build result object reference string
                    string result = BuildObjectReference(select_classification.Abbrev, select_classification.ClassID);

                    return EcmClientResult<string>.Ok(result);
                }
                else
                {
                    return EcmClientResult<string>.Error("No indexes selected");
                }
            }
            catch (Exception ex)
            {
                // The short message is logged as an error. The full exception text is logged at
                // information level, and the caller receives only the message.
                context.Logger.LogError($"BrowseClassifications Exception: {ex.Message}");
                context.Logger.LogInformation(ex, ex.ToString());
                return EcmClientResult<string>.Error(ex.Message);
            }
        }

        /// <summary>
        /// The caption parameter is not passed to the form, which is shown with a fixed title. On
        /// OK the selected member becomes "name -obj$ID id".
        /// </summary>
        // The group chooser keeps its member names as a read-only list.
        internal static EcmClientResult<string> BrowseMembers(IContext context, IEcmClient client, string caption, IReadOnlyList<string> member_names_filter, IntPtr owner_handle, ISetting position_setting = null)
            => BrowseMembers(context, client, caption, member_names_filter?.ToArray(), owner_handle, position_setting);

        /// <summary>
        /// Opens the member search form and turns the chosen member into "name -obj$ID id". The
        /// filter is handed to the form unchanged, and cancelling yields an error result. The using
        /// block disposes the form on every path, including returns from inside it.
        /// </summary>
        internal static EcmClientResult<string> BrowseMembers(IContext context, IEcmClient client, string caption, string[] member_names_filter, IntPtr owner_handle, ISetting position_setting = null)
        {
            try
            {
                using (var form = new SearchMembers_Form(context, client))
                {
                    context.Logger.LogInformation("Showing SearchMembers_Form");
                    // position_setting is passed through to the form unchanged; it defaults to
                    // null.
                    if (form.ShowForm(context, "Search Users/Groups", member_names_filter, out MemberInfo result, owner_handle, position_setting) == DialogResult.OK)
                    {
                        context.Logger.LogDebug("Building object reference for member selection");
                        // build result object reference string
                        string result_objectref = BuildObjectReference(result.MemberName, result.MemberID);

                        return EcmClientResult<string>.Ok(result_objectref);
                    }
                    else
                    {
                        return EcmClientResult<string>.Error("No members selected");
                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return EcmClientResult<string>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Multi-select chooser over task names. The string overload of the chooser returns the
        /// chosen names themselves, so no index mapping is needed and the result can hold several
        /// names. After OK the result is returned as success without checking how many names were
        /// chosen.
        /// </summary>
        internal static EcmClientResult<IEnumerable<string>> BrowseTaskActionNames(IContext context, IEcmClient client, string caption, IntPtr owner_handle)
        {
            try
            {
                context.Logger.LogInformation("Getting list of available task actions");
                // get list from server
                var task_list_result = client.GetTasks();
                if (task_list_result.Success)
                {
                    // create the array of choice for display
                    var choice_display_items = task_list_result.Value.Select(i => i.TaskName).ToArray();
                    // An empty sequence rather than null, so nothing starts ticked.
                    var preselected_items = Enumerable.Empty<string>();
                    if (context.GetService<IFormTools>().ShowChooseFromListForm(caption, "", choice_display_items, preselected_items, true, out IEnumerable<string> result, null, owner_handle) == ActionResult.OK)
                    {
                        return EcmClientResult<IEnumerable<string>>.Ok(result);
                    }
                    else
                    {
                        return EcmClientResult<IEnumerable<string>>.Error("No task actions selected");
                    }
                }
                else
                {
                    context.Logger.LogWarning("No task actions found");
                    return EcmClientResult<IEnumerable<string>>.Error("No task actions found");
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return EcmClientResult<IEnumerable<string>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Get all ECM users and groups, and prompt the user to select one or more.
        /// </summary>
        internal static EcmClientResult<IEnumerable<string>> SelectMembersUnfiltered(IContext context, IEcmClient client, string caption, string[] preselected_items, IntPtr owner_handle)
        {
            try
            {
                context.Logger.LogInformation("Getting ECM users and groups list");
                // get list from server
                var task_list_result = client.GetMembers(true);
                if (task_list_result.Success)
                {
                    // create the list of choice for display
                    var choice_display_items = task_list_result.Value.Select(i => i.MemberName).ToArray();
                    // preselected_items names are passed as given so the form can tick earlier
                    // choices. The result holds member names only, not object references.
                    if (context.GetService<IFormTools>().ShowChooseFromListForm(caption, "", choice_display_items, preselected_items, true, out IEnumerable<string> result, null, owner_handle) == ActionResult.OK)
                    {
                        return EcmClientResult<IEnumerable<string>>.Ok(result);
                    }
                    else
                    {
                        return EcmClientResult<IEnumerable<string>>.Error("No member selected");
                    }
                }
                else
                {
                    context.Logger.LogWarning("No users or groups found");
                    // Unlike the task browser, this error appends the client's own error text.
                    return EcmClientResult<IEnumerable<string>>.Error("No users or groups found - " + task_list_result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return EcmClientResult<IEnumerable<string>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Edits the create-task entries stored in one field value. The value is parsed into an
        /// array and handed to the form by ref, so the form can change or replace it. On OK the
        /// array as it then stands is serialized entry by entry and joined with " || ". A malformed
        /// stored value makes the parser throw before the form opens, and the catch turns that into
        /// an error result.
        /// </summary>
        internal static EcmClientResult<string> ShowCreateTaskForm(IContext context, IEcmClient client, string field_value, IntPtr owner_handle, ISetting position_setting = null)
        {
            try
            {
                context.Logger.LogInformation("Initialising CreateTask_Form");
                using (var form = new CreateTask_Form(context, client))
                {
                    string task_action_name = "";
                    string notes = "";
                    context.Logger.LogInformation("Showing CreateTask_Form");
                    // ToArray is needed because the form takes the options as a ref array.
                    var create_task_options = GetCreateTaskOptionsFromString(field_value).ToArray();
                    if (form.ShowDialog(null, null, ref task_action_name, ref notes, ref create_task_options, owner_handle, position_setting) == DialogResult.OK)
                    {
                        // Serializes whatever the form left in the array, so even untouched
                        // entries come back in the writer's normalized layout.
                        var output = create_task_options.Select(x => CreateTaskOptionsToString(x));
                        return EcmClientResult<string>.Ok(String.Join(DOCUMENT_INDEXES_DELIMITER, output));
                    }
                    else
                    {
                        return EcmClientResult<string>.Error("No task created");
                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return EcmClientResult<string>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Single pick of a call site, returned as "SiteName -obj$ID SiteID". ToList materializes
        /// the sorted order once, so the chooser's index addresses the same list the names were
        /// taken from.
        /// </summary>
        internal static EcmClientResult<string> BrowseCallSites(IContext context, IEcmClient client, string caption, IntPtr owner_handle)
        {
            try
            {
                // get call sites list from server
                var call_site_list_result = client.GetCallSites();
                if (call_site_list_result.Success)
                {
                    // sort call sites
                    var sorted_list = call_site_list_result.Value.OrderBy(i => i.SiteName).ToList();
                    // create the array of choice for display
                    var choice_display_items = sorted_list.Select((i) => i.SiteName).ToList();
                    IEnumerable<int> preselected_items = null;
                    context.Logger.LogInformation("Showing ChooseFromList_Form");
                    if (context.GetService<IFormTools>().ShowChooseFromListForm(caption, "", choice_display_items, preselected_items, false, out IEnumerable<int> selected_items, null, owner_handle) == ActionResult.OK)
                    {
                        context.Logger.LogDebug("Building object reference for call site selection");
                        // Only the first chosen index is used.
                        var select_site = sorted_list.ElementAt(selected_items.First());
                        // build result object reference string
                        string result = Utilities.BuildObjectReference(select_site.SiteName, select_site.SiteID);

                        return EcmClientResult<string>.Ok(result);
                    }
                    else
                    {
                        return EcmClientResult<string>.Error("No Call site selected");
                    }
                }
                else
                {
                    // The client's failure message is passed through unchanged.
                    return EcmClientResult<string>.Error(call_site_list_result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return EcmClientResult<string>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as BrowseCallSites, over call types keyed by TypeName and TypeID.
        /// </summary>
        internal static EcmClientResult<string> BrowseCallTypes(IContext context, IEcmClient client, string caption, IntPtr owner_handle)
        {
            try
            {
                // get call types list from server
                var call_type_list_result = client.GetCallTypes();
                if (call_type_list_result.Success)
                {
                    // sort call types
                    var sorted_list = call_type_list_result.Value.OrderBy(i => i.TypeName).ToList();
                    // create the array of choice for display
                    var choice_display_items = sorted_list.Select((i) => i.TypeName).ToList();
                    IEnumerable<int> preselected_items = null;
                    context.Logger.LogInformation("Showing ChooseFromList_Form");
                    if (context.GetService<IFormTools>().ShowChooseFromListForm(caption, "", choice_display_items, preselected_items, false, out IEnumerable<int> selected_items, null, owner_handle) == ActionResult.OK)
                    {
                        context.Logger.LogDebug("Building object reference for call site selection");
                        var select_site = sorted_list.ElementAt(selected_items.First());
                        // build result object reference string
                        string result = Utilities.BuildObjectReference(select_site.TypeName, select_site.TypeID);

                        return EcmClientResult<string>.Ok(result);
                    }
                    else
                    {
                        return EcmClientResult<string>.Error("No Call type selected");
                    }
                }
                else
                {
                    return EcmClientResult<string>.Error(call_type_list_result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return EcmClientResult<string>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Shows the quick add profile search form with no filter and returns the chosen profile as
        /// "Name -obj$ID Id". The using declaration disposes the form when control leaves the try
        /// block, whether by return or by exception.
        /// </summary>
        internal static EcmClientResult<string> BrowseQuickAddProfiles(IContext context, IEcmClient client, string caption, IntPtr owner_handle, ISetting position_setting = null)
        {
            try
            {
                using var form = new SearchQuickAddProfiles_Form(context, client);
                context.Logger.LogInformation("Showing SearchQuickAddProfiles_Form");
                if (form.ShowForm(context, "Search Quick Add Profiles", null, out QuickAddProfile qap_result, owner_handle, position_setting) == DialogResult.OK)
                {
                    context.Logger.LogDebug("Building object reference for Quick Add Profile selection");
                    // build result object reference string
                    string result = Utilities.BuildObjectReference(qap_result.Name, qap_result.Id);
                    return EcmClientResult<string>.Ok(result);
                }
                else
                {
                    return EcmClientResult<string>.Error("No Quick Add Profiles selected");
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return EcmClientResult<string>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Formats the reference stored for a chosen object: ("Finance", 42) gives "Finance -obj$ID
        /// 42". A description that itself contains the delimiter splits into more than two pieces
        /// when read back.
        /// </summary>
        internal static string BuildObjectReference(string description, long object_id)
        {
            return $"{description} {OBJECT_ID_DELIMITER} {object_id}";
        }

        /// <summary>
        /// Reads the numeric ID back. "Finance -obj$ID 42" splits into "Finance " and " 42", so
        /// "42" is parsed; a bare "42" is a single piece and is parsed as well. Null or empty gives
        /// 0. With the delimiter present more than once, the first piece is parsed, and any
        /// non-numeric text makes long.Parse throw.
        /// </summary>
        internal static long GetIdFromObjectReference(string object_reference)
        {
            if (!string.IsNullOrEmpty(object_reference))
            {
                var split = object_reference.Split(new string[] { OBJECT_ID_DELIMITER }, StringSplitOptions.None);
                string id = (split.Length == 2) ? split[1].Trim() : split[0].Trim();
                return long.Parse(id);
            }
            return 0;
        }

        /// <summary>
        /// Same parsing as GetIdFromObjectReference, but null or empty input yields null instead of
        /// 0. Callers can therefore tell "no reference" apart from an ID of zero. Malformed text
        /// still throws.
        /// </summary>
        internal static long? GetIdFromObjectReferenceOrNull(string object_reference)
        {
            if (!string.IsNullOrEmpty(object_reference))
            {
                var split = object_reference.Split(new string[] { OBJECT_ID_DELIMITER }, StringSplitOptions.None);
                string id = (split.Length == 2) ? split[1].Trim() : split[0].Trim();
                return long.Parse(id);
            }
            return null;
        }

        /// <summary>
        /// Same layout as BuildObjectReference but for string IDs: ("Invoice", "INV-7") gives
        /// "Invoice -obj$ID INV-7".
        /// </summary>
        internal static string BuildDocumentIndexString(string description, string id)
        {
            return $"{description} {OBJECT_ID_DELIMITER} {id}";
        }

        /// <summary>
        /// Returns the trimmed text after the last delimiter, so "Invoice -obj$ID INV-7" gives
        /// "INV-7". A string without the delimiter comes back whole, trimmed, and null or empty
        /// gives an empty string. Unlike the numeric readers, it never throws on non-numeric text.
        /// </summary>
        internal static string GetIdFromDocumentIndexString(string document_index_string)
        {
            if (!string.IsNullOrEmpty(document_index_string))
            {
                var split = document_index_string.Split(new string[] { OBJECT_ID_DELIMITER }, StringSplitOptions.None);
                if (split.Length == 0)
                {
                    return "";
                }
                return split[split.GetUpperBound(0)].Trim();
            }
            return "";
        }

        /// <summary>
        /// Returns the trimmed text before the delimiter only when the string splits into exactly
        /// two pieces, so "Invoice -obj$ID INV-7" gives "Invoice". A bare ID, or a string with the
        /// delimiter twice, gives an empty string.
        /// </summary>
        internal static string GetDescriptionFromDocumentIndexString(string document_index_string)
        {
            if (!string.IsNullOrEmpty(document_index_string))
            {
                var split = document_index_string.Split(new string[] { OBJECT_ID_DELIMITER }, StringSplitOptions.None);
                if (split.Length != 2)
                {
                    return "";
                }
                return split[0].Trim();
            }
            return "";
        }

        /// <summary>
        /// Strips ';' and '=' so a value cannot break the "Field=value;" layout read by
        /// GetCreateTaskOptionsFromString. For example, "Check a=b; now" becomes "Check ab now".
        /// </summary>
        private static string CleanseCreateTaskValue(string value)
        {
            // Remove the delimiting character in the Settings string from the input value
            if (!string.IsNullOrEmpty(value))
            {
                value = value.Replace(";", "");
                value = value.Replace("=", "");
            }
            return value;
        }

        /// <summary>
        /// Serializes one entry as "Field=value;" pairs. The name and both IDs are always written,
        /// followed by either the deadline date alone or the non-zero duration parts. For example,
        /// TaskName "Review", TaskId 5, AssigneeName "Sales", AssigneeId 7, no deadline and Days 3
        /// give "TaskName=Review;TaskId=5;UserName=Sales;UserId=7;Days=3;".
        /// </summary>
        internal static string CreateTaskOptionsToString(CreateTaskOptions create_task_options)
        {
            string output_string = string.Empty;
            output_string += "TaskName=" + CleanseCreateTaskValue(create_task_options.TaskName) + ";";
            output_string += $"TaskId={create_task_options.TaskId};";
            output_string += "UserName=" + create_task_options.AssigneeName + ";";
            output_string += $"UserId={create_task_options.AssigneeId};";

            // A set deadline takes precedence: every duration field is then left out of the string
            // and does not survive a round trip.
            if (create_task_options.Deadline != null)
            {
                // Writes the date only, in year-month-day order, so the time of day is dropped.
                // The reader's DateTime parsing accepts this form.
                output_string += "Deadline=" + create_task_options.Deadline.Value.ToString("yyyy-MM-dd") + ";";
            }
            else
            {
                // Zero or negative parts are omitted, so the reader leaves those fields as the
                // constructor set them.
                if (create_task_options.Minutes > 0)
                {
                    output_string += $"Minutes={create_task_options.Minutes};";
                }
                if (create_task_options.Hours > 0)
                {
                    output_string += $"Hours={create_task_options.Hours};";
                }
                if (create_task_options.WorkDays > 0)
                {
                    output_string += $"WorkDays={create_task_options.WorkDays};";
                }
                if (create_task_options.Days > 0)
                {
                    output_string += $"Days={create_task_options.Days};";
                }
                if (create_task_options.Months > 0)
                {
                    output_string += $"Months={create_task_options.Months};";
                }
                if (create_task_options.Years > 0)
                {
                    output_string += $"Years={create_task_options.Years};";
                }
            }

            return output_string;
        }

        /// <summary>
        /// Reverse of CreateTaskOptionsToString over a whole field value. It splits on " || " into
        /// entries, splits each entry on ';' into pairs, and splits each pair at its first '='.
        /// Null input yields an empty list. Field names match case-insensitively and unknown names
        /// are skipped. A pair without '=', or a non-numeric value in a number field, throws.
        /// </summary>
        internal static List<CreateTaskOptions> GetCreateTaskOptionsFromString(string input_string)
        {
            List<CreateTaskOptions> output_value = new List<CreateTaskOptions>();
            var input_split = (input_string ?? "").Split(new string[] { DOCUMENT_INDEXES_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var input in input_split)
            {
                var options = new CreateTaskOptions();
                // RemoveEmptyEntries absorbs the trailing ';' that the writer always appends.
                var split = input.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var item in split)
                {
                    if (item.IndexOf('=') == -1)
                    {
                        // Should never get here because the delimiter will always be inserted to create the output value
                        throw new Exception("CreateTaskOptions field pair is incorrectly formatted.");
                    }

                    // Field value pair is split in two: "fieldvalue=value"
                    var field_name = item.Substring(0, item.IndexOf('='));
                    // Everything after the first '=' is the value, so "TaskName=a=b" gives "a=b".
                    var value = item.Substring(item.IndexOf('=') + 1);

                    switch (field_name.ToLower())
                    {
                        case "taskname":
                            options.TaskName = value;
                            break;
                        case "taskid":
                            options.TaskId = Int32.Parse(value);
                            break;
                        case "username":
                            options.AssigneeName = value;
                            break;
                        case "userid":
                            options.AssigneeId = Int32.Parse(value);
                            break;
                        case "deadline":
                            // An unreadable deadline becomes null instead of throwing, leaving the
                            // entry with whatever duration fields it also carries.
                            if (DateTime.TryParse(value, out _))
                            {
                                // TryParse and Parse both use the current culture, so this Parse
                                // succeeds whenever the TryParse above did.
                                options.Deadline = DateTime.Parse(value);
                            }
                            else
                            {
                                options.Deadline = null;
                            }
                            break;
                        case "minutes":
                            options.Minutes = Int32.Parse(value);
                            break;
                        case "hours":
                            options.Hours = Int32.Parse(value);
                            break;
                        case "workdays":
                            options.WorkDays = Int32.Parse(value);
                            break;
                        case "days":
                            options.Days = Int32.Parse(value);
                            break;
                        case "months":
                            options.Months = Int32.Parse(value);
                            break;
                        case "years":
                            options.Years = Int32.Parse(value);
                            break;
                    }
                }
                // Each entry yields one options object, even if none of its pairs matched a known
                // field.
                output_value.Add(options);
            }
            return output_value;
        }

        /// <summary>
        /// Create automatic search profile for "Default document search fields"
        /// </summary>
        /// <param name="ecm_connector"></param>
        /// <returns></returns>
        internal static SearchFormProfile GetDocumentSearchFormProfile(IEcmClient ecm_connector)
        {
            // Builds a single-view search profile on the client's document view, with one text box
            // per default search field.
            var default_fields = ecm_connector.GetDefaultDocumentSearchFields();
            ViewSearchSettings view_search_settings = new ViewSearchSettings(ecm_connector.DocumentViewName, true, false);
            // When the client returns no field list, Fields keeps whatever the ViewSearchSettings
            // constructor set.
            if (default_fields.Value != null)
            {
                view_search_settings.Fields = new FieldSearchSettingsList();
                foreach (var column in default_fields.Value)
                {
                    FieldSearchSettings sample_field = new FieldSearchSettings();
                    sample_field.DisplayName = column.Caption;
                    sample_field.InputType = FieldInputTypes.TextBox;
                    sample_field.ViewLevel = column.ViewLevel;
                    // A field's query name is preferred as the search key. The plain field name is
                    // used only when the query name is null or empty.
                    if (!string.IsNullOrEmpty(column.QueryName))
                    {
                        sample_field.FieldName = column.QueryName;
                    }
                    else
                    {
                        sample_field.FieldName = column.FieldName;
                    }
                    // Free-text fields are matched by substring, and all other field types by
                    // equality.
                    if (column.FieldType == FieldTypes.FieldText)
                    {
                        sample_field.ComparisonType = FieldComparisonTypes.Contains;
                    }
                    else
                    {
                        sample_field.ComparisonType = FieldComparisonTypes.Equals;
                    }
                    view_search_settings.Fields.Add(sample_field);
                }
            }
            var search_profile = new SearchFormProfile(ecm_connector.DocumentViewName);
            // The profile holds exactly this one view.
            search_profile.Views = new ViewSearchSettings[] { view_search_settings };
            return search_profile;
        }

        // Replaces the current user placeholders in the Create Task subject string
        internal static string ReplacePlaceholders(string input_string, MemberInfo current_user)
        {
            // Null input gives an empty string, and each placeholder is replaced
            // case-insensitively. current_user is read only when one of its placeholders is found.
            // For user "Sales" with ID 7, "For <<ecmusername>>" becomes "For Sales" and
            // "<<ECMUSER>>" becomes "Sales -obj$ID 7".
            var output_string = input_string ?? "";

            // "<<ECMUSER>>" cannot match inside "<<ECMUSERNAME>>" or "<<ECMUSERID>>", because its
            // ">>" must directly follow USER.
            if (Regex.IsMatch(output_string, "<<ECMUSER>>", RegexOptions.IgnoreCase))
            {
                string object_reference = BuildObjectReference(current_user.MemberName, current_user.MemberID);
                output_string = Regex.Replace(output_string, "<<ECMUSER>>", object_reference, RegexOptions.IgnoreCase);
            }

            if (Regex.IsMatch(output_string, "<<ECMUSERNAME>>", RegexOptions.IgnoreCase))
            {
                output_string = Regex.Replace(output_string, "<<ECMUSERNAME>>", current_user.MemberName, RegexOptions.IgnoreCase);
            }

            if (Regex.IsMatch(output_string, "<<ECMUSERID>>", RegexOptions.IgnoreCase))
            {
                output_string = Regex.Replace(output_string, "<<ECMUSERID>>", current_user.MemberID.ToString(), RegexOptions.IgnoreCase);
            }

            return output_string;
        }

        // Gets a shortened note template description instead of an object reference
        internal static string GetTemplateDescription(NoteTemplate template)
        {
            // A null template gives an empty string.
            if (template == null)
            {
                return string.Empty;
            }

            // Line breaks become spaces so the description stays on one line.
            var title = (template.Title ?? "").Replace(Environment.NewLine, " ");
            var text = (template.Text ?? "").Replace(Environment.NewLine, " ");
            // Text longer than 50 characters is cut to its first 50, while the title is never
            // shortened. For example, title "Call back" with a 120-character text gives "Call back
            // ... " plus the first 50 characters of the text.
            if (text is not null && text.Length > 50)
            {
                text = text.Substring(0, 50);
            }

            return title + " ... " + text;
        }
    }
}
