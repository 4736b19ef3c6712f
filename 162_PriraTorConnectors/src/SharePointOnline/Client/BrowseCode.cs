/*
 * Opens modal SharePoint pickers for people and groups, taxonomy terms, workflow associations and
 * retention labels, and turns the user's choice into a display string and a stored string. Each
 * method follows the same path. It checks its inputs, gets a searcher, client or data set from the
 * SharePointClient, and configures a form with the caller's position setting. It then shows the
 * form owned by the context's window. An OK result becomes Success with the chosen values, and any
 * other dialog result becomes Cancel. Exceptions are caught, written both to the logger and to the
 * user message, and returned as Error.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.SharePointOnline.Forms;

namespace PriraTor.Connectors.SharePointOnline.Client
{
  internal static class BrowseCode
  {
    /// <summary>
    /// The searcher is created before the form and disposed only after the results are built,
    /// because its GetFieldValueForLoginName is still needed after the dialog closes.
    /// </summary>
    public static ActionResult BrowsePeopleAndGroups(IContext context, 
                                                     SharePointClient connection, ISetting position_setting, 
                                                     string site_url, bool include_users, bool include_groups, string user_group,
                                                     out string value_out, out string hidden_value_out)
    {
      // Out parameters must be assigned on every path, so callers get null for both values on
      // Cancel or Error.
      value_out = null;
      hidden_value_out = null;

      try
      {
        using (PeopleSearcher people_searcher = connection.CreatePeopleSearcher(site_url, include_users, include_groups, user_group))
        {
          using (MemberSearch_Form result_form = new())
          {
            List<string> selections = new();
            if (include_users) { selections.Add("Person"); }
            if (include_groups) { selections.Add("Group"); }
            // With both flags set, the caption is "Select Person Or Group"; with only
            // include_users it is "Select Person"; with neither flag it is just "Select ".
            result_form.FieldName = "Select " + string.Join(" Or ", selections);
            result_form.MultiSelect = true;
            result_form.PositionSetting = position_setting;

            if (result_form.ShowDialog(context, people_searcher, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
            {
              IEnumerable<MemberInfo> selected_members = result_form.SelectedMembers;
              // The display value joins member display texts with ";", for example "Ann;Bob".
              value_out = string.Join(";", selected_members.Select(member => member.DisplayText));
              // The stored value uses ";#" as the separator and converts each member key through
              // the searcher. Two members give "v1;#v2", in the same order as the display value.
              hidden_value_out = string.Join(";#", selected_members.Select(member => people_searcher.GetFieldValueForLoginName(member.Key)));
              context.Logger.LogInformation("Lookup value chosen " + value_out + " : " + hidden_value_out);
              return ActionResult.Success;
            }
            else
            {
              return ActionResult.Cancel;
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Every failure, including one raised while creating the searcher, lands here, and the out
        // values stay null.
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage("BrowsePeopleAndGroups Ex: " + ex.Message);
        return ActionResult.Error;
      }
    }

    /// <summary>
    /// Both strings are ref parameters. The incoming hidden_value_out seeds the terms already
    /// selected in the dialog, and both values are overwritten only on OK.
    /// </summary>
    public static ActionResult BrowseTaxonomyColumn(IContext context, 
                                                    SharePointClient connection, ISetting position_setting, 
                                                    SPColumn column, string folder_url,
                                                    ref string user_value_out, ref string hidden_value_out)
    {
      try
      {
        // The term store ID and term set ID are both needed to create the taxonomy client, so they
        // are checked before any form or client is built.
        if (column.SspId == Guid.Empty)
        {
          context.Logger.LogWarning("Unable to obtain Term Store ID from column info");
          context.LogUserErrorMessage("Unable to obtain Term Store ID from column info");
          return ActionResult.Error;
        }

        if (column.TermSetId == Guid.Empty)
        {
          context.Logger.LogWarning("Unable to obtain Term Set ID from column info");
          context.LogUserErrorMessage("Unable to obtain Term Set ID from column info");
          return ActionResult.Error;
        }

        using (ChooseTerms_Form result_form = new())
        {
          // Multiple selection is allowed only when the SharePoint type is exactly
          // "TaxonomyFieldTypeMulti".
          result_form.AllowMultiSelect = column.SharePointType == "TaxonomyFieldTypeMulti";
          // The current hidden value is parsed against this column's term set so the dialog opens
          // with the existing terms preselected.
          result_form.SelectedItems = SPHelper.HiddenFieldValueToTermInfoArray(hidden_value_out, column.TermSetId);
          result_form.PositionSetting = position_setting;

          using (var taxonomy_client = connection.CreateTaxonomyClient(folder_url, column.SspId, column.TermSetId))
          {
            if (result_form.ShowDialog(context, taxonomy_client, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
            {
              // Both outputs are derived from the same SelectedTerms, so the user-facing value and
              // the hidden value describe the same terms.
              user_value_out = SPHelper.TermInfoArrayToUserFieldValue(result_form.SelectedTerms);
              hidden_value_out = SPHelper.TermInfoArrayToHiddenFieldValue(result_form.SelectedTerms);
              return ActionResult.Success;
            }
            else
            {
              return ActionResult.Cancel;
            }
          }
        }
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage("BrowseTaxonomyColumn Ex: " + ex.Message);
        return ActionResult.Error;
      }
    }

    /// <summary>
    /// Gathers list workflow associations, plus content-type associations when content_type is
    /// given, and tags each with its source. The user picks from a name-sorted list, and the picks
    /// are written to value_out as links joined with " || ".
    /// </summary>
    public static ActionResult BrowseWorkflowTemplates(IContext context
                                                      , SharePointClient connection
                                                      , ISetting position_setting
                                                      , string folder_url
                                                      , string content_type
                                                      , ref string value_out)
    {
      try
      {
        // A library URL is needed for both association lookups, so a blank one stops the method
        // before any server call.
        if (string.IsNullOrWhiteSpace(folder_url))
        {
          context.Logger.LogWarning("Unable browse for workflow templates. A valid document library Url is required.");
          context.LogUserErrorMessage("Unable browse for workflow templates.\r\nA valid document library url is required.");
          return ActionResult.Error;
        }

        List<Tuple<SPWorkflowAssociation, WorkflowAssociationTypes>> workflows_and_types = new();

        // get list workflows
        List<SPWorkflowAssociation> workflow_associations = connection.GetListWorkflowAssociations(folder_url).ToList() ?? new List<SPWorkflowAssociation>();
        // List-level associations come first and are tagged List.
        workflow_associations.ForEach(workflow => workflows_and_types.Add(new Tuple<SPWorkflowAssociation, WorkflowAssociationTypes>(workflow, WorkflowAssociationTypes.List)));

        // get content type workflows if required
        if (!string.IsNullOrEmpty(content_type ))
        {
          // Content-type associations are appended and tagged ContentType only when content_type
          // is not empty.
          workflow_associations = connection.GetContentTypeWorkflowAssociations(folder_url, content_type).ToList() ?? new List<SPWorkflowAssociation>();
          workflow_associations.ForEach(workflow => workflows_and_types.Add(new Tuple<SPWorkflowAssociation, WorkflowAssociationTypes>(workflow, WorkflowAssociationTypes.ContentType)));
        }

        if (workflows_and_types.Any())
        {
          // Sorting the merged list by name interleaves list and content-type entries. The list is
          // sorted before list_items is built, so list_items shows entries in the same order as
          // workflows_and_types.
          workflows_and_types = workflows_and_types.OrderBy(tuple => tuple.Item1.Name).ToList();

          var list_items = workflows_and_types.Select(tuple => BuildWorkflowAssociationDescription(tuple.Item2, tuple.Item1));

          using (ChooseFromList_Form result_form = new ChooseFromList_Form())
          {
            result_form.MultiSelect = true;
            result_form.FieldName = "Run Workflow(s)";
            result_form.Items = list_items;
            result_form.PositionSetting = position_setting;

            if (result_form.ShowDialog(context, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
            {
              // SelectedIndices are positions in the displayed list, and they map back to tuples
              // only because list_items was projected from the sorted list.
              var selected_workflows = result_form.SelectedIndices.Select(i => workflows_and_types[i]).ToArray();
              // A list workflow "Approve" and a content-type workflow "Review" produce
              // "List::Approve || ContentType::Review".
              value_out = string.Join(" || ", selected_workflows.Select(tuple => BuildWorkflowAssociationLink(tuple.Item2, tuple.Item1)));
              return ActionResult.Success;
            }
            else
            {
              // On a non-OK close, value_out keeps whatever value the caller passed in.
              return ActionResult.Success;
            }
          }
        }
        else
        {
          // An empty result is reported to the user and returned as Cancel rather than Error.
          context.LogUserErrorMessage("No workflow templates found.");
          return ActionResult.Cancel;
        }
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage("BrowseWorkflowTemplates Ex: " + ex.Message);
        return ActionResult.Error;
      }
    }

    /// <summary>
    /// Produces the stored form "List::Name" or "ContentType::Name"; any other association type
    /// yields the bare name.
    /// </summary>
    private static string BuildWorkflowAssociationLink(WorkflowAssociationTypes association_type, SPWorkflowAssociation workflow_assocation)
    {
      switch (association_type)
      {
        case WorkflowAssociationTypes.List: return $"List::{workflow_assocation.Name}";
        case WorkflowAssociationTypes.ContentType: return $"ContentType::{workflow_assocation.Name}";
        default: return workflow_assocation.Name;
      }
    }

    /// <summary>
    /// Produces the text shown in the picker, for example "Approve [List]" or "Review
    /// [ContentType]".
    /// </summary>
    private static string BuildWorkflowAssociationDescription(WorkflowAssociationTypes association_type, SPWorkflowAssociation workflow_assocation)
    {
      switch (association_type)
      {
        case WorkflowAssociationTypes.List: return $"{workflow_assocation.Name} [List]";
        case WorkflowAssociationTypes.ContentType: return $"{workflow_assocation.Name} [ContentType]";
        default: return workflow_assocation.Name;
      }
    }

    /// <summary>
    /// The string in the result is non-null only with Success, when it holds the single chosen
    /// label.
    /// </summary>
    public static (ActionResult, string) BrowseAvailableRetentionLabels(IContext context
                                                                       , SharePointClient connection
                                                                       , ISetting position_setting
                                                                       , string folder_url)
    {
      try
      {
        if (string.IsNullOrWhiteSpace(folder_url))
        {
          context.Logger.LogWarning("Unable browse for retention labels. A valid document library Url is required.");
          context.LogUserErrorMessage("Unable browse for retention labels.\r\nA valid document library url is required.");
          return (ActionResult.Error, null);
        }

        // A failed lookup is shown to the user with the client's error message but is not written
        // to the logger.
        SPClientResult<IReadOnlyList<RetentionLabel>> retention_labels = connection.GetAvailableRetentionLabels(folder_url);
        if ( !retention_labels.Succeeded)
        {
          context.LogUserErrorMessage("Unable to get available retention labels for site. Error=" + retention_labels.ErrorMessage);
          return (ActionResult.Error, null);
        }

        using (ChooseFromList_Form result_form = new ChooseFromList_Form())
        {
          result_form.MultiSelect = false;
          result_form.FieldName = "Retention Label";
          // Only each label's Value is shown, sorted with the default string ordering.
          result_form.Items = retention_labels.Value.Select(x => x.Value).OrderBy(x => x).ToArray();
          result_form.PositionSetting = position_setting;

          // Single selection is set above, so First() returns the one label chosen.
          if (result_form.ShowDialog(context, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
            return (ActionResult.Success, result_form.SelectedItems.First());
          else
            return (ActionResult.Cancel, null);
        }
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage("BrowseAvailableRetentionLabels Ex: " + ex.Message);
        return (ActionResult.Error, null);
      }
    }
  }
}
