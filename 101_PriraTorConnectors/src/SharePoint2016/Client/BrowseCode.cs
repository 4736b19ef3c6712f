/*
 * Runs modal pickers that let a user choose SharePoint people or groups, taxonomy terms, or
 * workflow associations, and turns the choice into strings for the caller. Each public method gets
 * a searcher, a client or a list of associations from the SharePointClient and shows a form with
 * the context's owner window and a position setting. It then formats what was selected. Results
 * come back through out or ref strings alongside an ActionResult. Exceptions raised inside each
 * try block are logged to the context logger, shown to the user as an error message, and mapped to
 * InternalError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.SharePoint2016.Forms;
using PriraTor.Connectors.SharePoint2016.Library;
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.SharePoint2016.Library.Workflow;

namespace PriraTor.Connectors.SharePoint2016.Client
{
    internal static class BrowseCode
    {
        #region Browse Code Methods

        /// <summary>
        /// The form the KFI browse calls, naming the two flags peopleOnly and multiSelect: they are the same two flags
        /// (people, groups) in the same order. (Written for the build.)
        /// </summary>
        public static ActionResult BrowsePeopleAndGroups(IContext context, SharePointClient connection, ISetting position_setting, string site_url, bool peopleOnly, bool multiSelect, object user_group, out string value_out, out string hidden_value_out)
        {
            // Forwards to the string overload with peopleOnly passed as include_users and
            // multiSelect as include_groups, casting user_group to string; the cast runs here,
            // before that overload's try block.
            return BrowsePeopleAndGroups(context, connection, position_setting, site_url, peopleOnly, multiSelect, (string)user_group, out value_out, out hidden_value_out);
        }

        /// <summary>
        /// Shows the member search form over a people searcher scoped to site_url, the two include
        /// flags and user_group, and on OK returns the chosen members as a display string and a
        /// hidden field value.
        /// </summary>
        public static ActionResult BrowsePeopleAndGroups(IContext context, SharePointClient connection, ISetting position_setting, string site_url, bool include_users, bool include_groups, string user_group, out string value_out, out string hidden_value_out)
        {
            // Cleared first so the cancel and error paths leave both outputs null; only the OK
            // branch fills them.
            value_out = null;
            hidden_value_out = null;

            try
            {
                // The searcher must outlive the dialog because it also converts each chosen
                // member's key into a field value below; both objects are disposed when the block
                // exits, on every return path.
                using (var people_searcher = connection.CreatePeopleSearcher(site_url, include_users, include_groups, user_group))
                using (var findperson_form = new MemberSearch_Form())
                {
                    List<string> extra_text = new List<string>();
                    if (include_users) extra_text.Add("Person");
                    if (include_groups) extra_text.Add("Group");

                    // Builds the form title from the flags: both true gives "Select Person Or
                    // Group", users only gives "Select Person", and neither gives "Select " with
                    // nothing after it.
                    findperson_form.FieldName = "Select " + string.Join(" Or ", extra_text);
                    // Multi-selection is switched on whatever flags were passed in.
                    findperson_form.MultiSelect = true;
                    findperson_form.PositionSetting = position_setting;

                    if (findperson_form.ShowDialog(context, people_searcher, context.OwnerWindowHandle) == DialogResult.OK)
                    {
                        // Create a lookup value for the index field.
                        IEnumerable<MemberInfo> selected_members = findperson_form.SelectedMembers;

                        // Display texts are joined by ";", so two members give "A;B". The hidden
                        // value joins each searcher-produced field value with ";#" in the same
                        // member order.
                        value_out = string.Join(";", selected_members.Select(member => member.DisplayText));
                        hidden_value_out = string.Join(";#", selected_members.Select(member => people_searcher.GetFieldValueForLoginName(member.Key)));

                        context.Logger.LogInformation("Lookup value chosen " + value_out + " : " + hidden_value_out);

                        // Find Person Form Completed Successfully
                        return ActionResult.OK;
                    }
                    else
                    {
                        // User cancelled search
                        return ActionResult.Cancel;
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the logger, and only its message goes to the user.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowsePeopleAndGroups Ex: " + ex.Message);
                return ActionResult.InternalError;
            }
        }

        /// <summary>
        /// Opens the term picker for a managed metadata column and, on OK, rewrites both ref values
        /// from the chosen terms. hidden_value_out is read first to preselect the current terms, so
        /// callers pass the existing hidden value in. On cancel or failure both ref values are left
        /// as they came in.
        /// </summary>
        public static ActionResult BrowseTaxonomyColumn(IContext context, SharePointClient connection, ISetting position_setting, SPColumn column, string folder_url, ref string user_value_out, ref string hidden_value_out)
        {
            try
            {
                // An empty term store ID or term set ID means the column info lacks what the
                // taxonomy client needs, so the method stops before any form or client is created.
                if (column.SspId == Guid.Empty)
                {
                    context.Logger.LogWarning("Unable to obtain Term Store ID from column info");
                    context.LogUserErrorMessage("Unable to obtain Term Store ID from column info");
                    return ActionResult.InternalError;
                }

                if (column.TermSetId == Guid.Empty)
                {
                    context.Logger.LogWarning("Unable to obtain Term Set ID from column info");
                    context.LogUserErrorMessage("Unable to obtain Term Set ID from column info");
                    return ActionResult.InternalError;
                }

                using (var terms_form = new ChooseTerms_Form())
                {
                    // Only the exact type name "TaxonomyFieldTypeMulti" enables multiple terms;
                    // any other type gives single selection.
                    terms_form.AllowMultiSelect = (column.SharePointType == "TaxonomyFieldTypeMulti");
                    terms_form.SelectedItems = SPHelper.HiddenFieldValueToTermInfoArray(hidden_value_out, column.TermSetId);
                    terms_form.PositionSetting = position_setting;

                    using (var ts_client = connection.CreateTaxonomyClient(folder_url, column.SspId, column.TermSetId))
                    {
                        if (terms_form.ShowDialog(context, ts_client, context.OwnerWindowHandle) == DialogResult.OK)
                        {
                            // Both outputs come from the same SelectedTerms, one in user-facing
                            // form and one in hidden-field form.
                            user_value_out = SPHelper.TermInfoArrayToUserFieldValue(terms_form.SelectedTerms);
                            hidden_value_out = SPHelper.TermInfoArrayToHiddenFieldValue(terms_form.SelectedTerms);

                            return ActionResult.OK;
                        }
                        else
                        {
                            // User cancelled search
                            return ActionResult.Cancel;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseTaxonomyColumn Ex: " + ex.Message);
                return ActionResult.InternalError;
            }
        }

        /// <summary>
        /// Lists the workflow associations on the library at folder_url, plus those on content_type
        /// when one is given. The user can pick any number of them, and the picks are written to
        /// value_out as a single string.
        /// </summary>
        public static ActionResult BrowseWorkflowTemplates(IContext context, SharePointClient connection, ISetting position_setting, string folder_url, string content_type, ref string value_out)
        {
            try
            {
                // Both association lookups below take this URL, so a blank one ends the browse
                // with InternalError before any call is made.
                if (string.IsNullOrWhiteSpace(folder_url))
                {
                    context.Logger.LogWarning("Unable browse for workflow templates. A valid document library Url is required.");
                    context.LogUserErrorMessage("Unable browse for workflow templates.\r\nA valid document library url is required.");
                    return ActionResult.InternalError;
                }

                // Each association is paired with its source, List or ContentType, so the display
                // text and the link can both say where it came from.
                List<Tuple<SPWorkflowAssociation, WorkflowAssociationTypes>> workflows_and_types = new List<Tuple<SPWorkflowAssociation, WorkflowAssociationTypes>>();

                // Add list workflows
                var workflows = connection.GetListWorkflowAssociations(folder_url).ToList() ?? new List<SPWorkflowAssociation>();
                workflows.ForEach(workflow => { workflows_and_types.Add(new Tuple<SPWorkflowAssociation, WorkflowAssociationTypes>(workflow, WorkflowAssociationTypes.List)); });

                // Add content type workflows
                if (!string.IsNullOrEmpty(content_type))
                {
                    // The list variable is reused for content type associations; an empty or null
                    // content_type skips this lookup, and only list associations are offered.
                    workflows = connection.GetContentTypeWorkflowAssociations(folder_url, content_type).ToList() ?? new List<SPWorkflowAssociation>();
                    workflows.ForEach(workflow => { workflows_and_types.Add(new Tuple<SPWorkflowAssociation, WorkflowAssociationTypes>(workflow, WorkflowAssociationTypes.ContentType)); });
                }


                //Sort the  workflows alphabetically
                if (workflows_and_types.Any())
                {
                    // Sorted by name before the display strings are built, so position i in the
                    // form's items and position i in workflows_and_types refer to the same
                    // association; the SelectedIndices lookup below relies on that.
                    workflows_and_types = workflows_and_types.OrderBy(tuple => tuple.Item1.Name).ToList();
                    IEnumerable<string> workflow_disp = workflows_and_types.Select(tuple => BuildWorkflowAssociationDescription(tuple.Item2, tuple.Item1));

                    using (var searchlist_form = new ChooseFromList_Form())
                    {

                        searchlist_form.MultiSelect = true;
                        searchlist_form.FieldName = "Run Workflow(s)";
                        searchlist_form.Items = workflow_disp;
                        searchlist_form.PositionSetting = position_setting;

                        if (searchlist_form.ShowDialog(context, context.OwnerWindowHandle) == DialogResult.OK)
                        {
                            Tuple<SPWorkflowAssociation, WorkflowAssociationTypes>[] selected_workflows = searchlist_form.SelectedIndices.Select(i => workflows_and_types[i]).ToArray();
                            // Each pick becomes a prefixed link, and picks are joined with " || ".
                            // For example, a list workflow A and a content type workflow B give
                            // "List::A || ContentType::B".
                            value_out = string.Join(" || ", selected_workflows.Select(tuple => BuildWorkflowAssociationLink(tuple.Item2, tuple.Item1)));
                            return ActionResult.OK;
                        }
                        else
                        {
                            // Form Cancelled by user.
                            return ActionResult.OK;
                        }
                    } // End using.
                }
                else
                {
                    // With no associations from either source the user sees a message, the result
                    // is Cancel, and value_out is left unchanged.
                    context.LogUserErrorMessage("No workflow templates found.");
                    return ActionResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseWorkflowTemplates Ex: " + ex.Message);
                return ActionResult.InternalError;
            }
        }


        /// <summary>
        /// Builds the value written to value_out: the association type as a prefix joined to the
        /// name by "::". A type with no case yields the bare name.
        /// </summary>
        private static string BuildWorkflowAssociationLink(WorkflowAssociationTypes association_type, SPWorkflowAssociation workflow_assocation)
        {
            switch (association_type)
            {
                case WorkflowAssociationTypes.List:
                    return $"List::{workflow_assocation.Name}";

                case WorkflowAssociationTypes.ContentType:
                    return $"ContentType::{workflow_assocation.Name}";
            }

            return workflow_assocation.Name;
        }

        /// <summary>
        /// Builds the text shown in the picker: the name followed by the type in brackets, e.g.
        /// "Approve [List]". A type with no case yields the bare name.
        /// </summary>
        private static string BuildWorkflowAssociationDescription(WorkflowAssociationTypes association_type, SPWorkflowAssociation workflow_assocation)
        {
            switch (association_type)
            {
                case WorkflowAssociationTypes.List:
                    return $"{workflow_assocation.Name} [List]";

                case WorkflowAssociationTypes.ContentType:
                    return $"{workflow_assocation.Name} [ContentType]";
            }

            return workflow_assocation.Name;
        }

        #endregion

    }
}
