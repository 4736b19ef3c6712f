/*
 * Shows the selection dialogs an eDocs connection needs: a browse window for picking a document or
 * folder, and pick-lists for profile forms, a form's fields and a field's lookup or selection
 * values. Each REST call runs on a thread-pool task, and the method blocks until it finishes. The
 * list and lookup methods set their out value to null first, so it is null on every path except a
 * successful pick. Any exception is unwrapped by FlattenException, logged, shown to the user and
 * returned as SERVER_ERR.
 */
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Wpf;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.WinForms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Extensions.Logging;
using AlraVia.eDocs.RestApi;
using System.Windows.Forms;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.UI
{
    /// <summary>
    /// AlraVia eDocs REST - dialog utils
    /// </summary>
    static internal class DialogUtil
    {
        /// <summary>
        /// Display 'Select Document or Folder' browse dialog
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="client">The client.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="owner_handle">The owner handle. Used to display dialog in front of parent</param>
        /// <param name="args">The browse types.</param>
        /// <returns></returns>
        static public Item SelectDocumentOrFolder( IContext context, EdocsClient client, IBrowseWindowSettings settings,
            nint owner_handle, params IBrowseObjectDefinition[] args )
        {
            // The same handler instance is used after the dialog closes to turn the chosen browse
            // object back into an Item.
            var tree_model_handler = new FolderBrowseWindowHandler( context.Logger, client, args );
            var (action, browse_object ) = context.GetService<IBrowseWindowService>().ShowBrowseWindow(
                tree_model_handler, null, owner_handle, settings );

            // Stays null for any action other than SUCCESS, so callers treat null as no selection.
            Item result = null;
            if ( action == ActionResult.SUCCESS )
            {
                result = tree_model_handler.GetItemFromBrowseObject( browse_object );
            }

            return result;
        }


        /// <summary>
        /// Select form
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="client">The client.</param>
        /// <param name="preselected_item">The preselected item.</param>
        /// <param name="owner_handle">The owner handle. Used to display dialog in front of parent</param>
        /// <param name="selected_item">The selected item.</param>
        /// <returns></returns>
        static public ActionResult SelectProfileForm( IContext context, EdocsClient client, string preselected_item, nint owner_handle, out string selected_item )
        {
            // Assigned before the try so the out parameter is set even when the call throws.
            selected_item = null;

            try
            {
                context.Logger.LogInformation( $"Getting profile forms list" );

                // Task.Run puts the async call on the thread pool before the method blocks on it,
                // so its continuations do not need the caller's synchronization context, which a
                // blocked UI thread could not service.
                var taskQuery = Task<global::AlraVia.eDocs.RestApi.ListResponse<global::AlraVia.eDocs.RestApi.Item>>.Run( () =>
                    client.FormsGetAsync(
                        library: client.ConnectionInfo.Library,
                        type: "TYPE=PROFILE" ) );

                // GetAwaiter().GetResult() rethrows the task's own exception rather than wrapping
                // it in an AggregateException.
                var task_result = taskQuery.GetAwaiter().GetResult();

                // Each form's name is read from its "%FORM_NAME" additional property; a value that
                // is not a string becomes a null entry.
                var forms = task_result.List.Select( form => form.AdditionalProperties[ "%FORM_NAME" ] as string ).ToList();

                var has_selection = context.GetService<IFormTools>().ShowChooseFromListForm( "Profile Forms", "Choose a Profile Form",
                    forms, preselected_item, out selected_item, owner_handle: owner_handle );

                // Every non-success result from the chooser, not only an explicit cancel, is
                // reported as CANCELLED.
                return has_selection == ActionResult.SUCCESS ? ActionResult.SUCCESS : ActionResult.CANCELLED;
            }
            catch ( Exception ex )
            {
                // Unwraps a possible AggregateException so the message shown to the user comes
                // from the real failure.
                ex = FlattenException( ex );
                context.Logger.LogWarning( ex, ex.ToString() );
                context.LogUserErrorMessage( $"Select profile form failed. Error = {ex.Message}" );
                return ActionResult.SERVER_ERR;
            }
        }


        /// <summary>
        /// Select profile field
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="client">The client.</param>
        /// <param name="profile_form">The profile form.</param>
        /// <param name="preselected_item">The preselected item.</param>
        /// <param name="owner_handle">The owner handle. Used to display dialog in front of parent</param>
        /// <param name="selected_item">The selected item.</param>
        /// <returns></returns>
        static public ActionResult SelectProfileField( IContext context, EdocsClient client, string profile_form, string preselected_item, nint owner_handle, out string selected_item )
        {
            selected_item = null;

            try
            {
                // An empty form name is rejected before any REST call and still returns
                // SERVER_ERR.
                if ( string.IsNullOrEmpty( profile_form ) )
                {
                    context.Logger.LogWarning( $"A valid profile form name is required." );
                    context.LogUserErrorMessage( $"A valid profile form name is required." );
                    return ActionResult.SERVER_ERR;
                }

                context.Logger.LogInformation( $"Getting profile form {profile_form}" );

                var taskQuery = Task<FormDefinition>.Run( () => client.FormsProfileByIdGetAsync( profile_form, client.ConnectionInfo.Library ) );

                var task_result = taskQuery.GetAwaiter().GetResult();

                // Lists the top-level fields followed by one level of nested fields; deeper
                // nesting is not included. Null child lists count as empty. Example: fields A and
                // B, where B holds C and D, give A, B, C, D.
                var form_fields = task_result.Fields.Concat( task_result.Fields.SelectMany( f => f.Fields ?? new List<FieldDefinition>()) ).ToList()
                                     .Select( field_definition => field_definition.Name ).ToList();

                // The dialog title includes the form name, e.g. "Invoice Fields" for form
                // "Invoice".
                var has_selection = context.GetService<IFormTools>().ShowChooseFromListForm( $"{profile_form} Fields", "Choose a Profile Field",
                    form_fields, preselected_item, out selected_item, owner_handle: owner_handle );

                return has_selection == ActionResult.SUCCESS ? ActionResult.SUCCESS : ActionResult.CANCELLED;
            }
            catch ( Exception ex )
            {
                ex = FlattenException( ex );
                context.Logger.LogWarning( ex, ex.ToString() );
                context.LogUserErrorMessage( $"Select profile field failed. Error = {ex.Message}" );
                return ActionResult.SERVER_ERR;
            }
        }



        /// <summary>
        /// Select field lookup value
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="client">The client.</param>
        /// <param name="position">The position.</param>
        /// <param name="profile_form">The profile form.</param>
        /// <param name="field_name">Name of the field.</param>
        /// <param name="owner_handle">The owner handle</param>
        /// <param name="selected_item">The selected item.</param>
        /// <returns></returns>
        static public ActionResult SelectFieldLookupValue( IContext context, EdocsClient client, ISetting position, string profile_form, string field_name,
            nint owner_handle, out string selected_item )
        {
            // default for a string is null, which matches the other methods.
            selected_item = default;
            try
            {
                if ( string.IsNullOrEmpty( profile_form ) )
                {
                    context.Logger.LogWarning( $"A valid profile form name is required." );
                    context.LogUserErrorMessage( $"A valid profile form name is required." );
                    return ActionResult.SERVER_ERR;
                }

                // Fetches the same form definition as SelectProfileField so the named field can be
                // found again.
                var task_query1 = Task<FormDefinition>.Run( () => client.FormsProfileByIdGetAsync( profile_form, client.ConnectionInfo.Library ) );

                var task_result1 = task_query1.GetAwaiter().GetResult();

                // The name match ignores case under the current culture, and the first match wins.
                // Nested fields one level down are searched as well as top-level ones.
                var field_definition = task_result1.Fields.Concat( task_result1.Fields.SelectMany( f => f.Fields ?? new List<FieldDefinition>() ) ).ToList()
                         .Where( f => string.Equals( f.Name, field_name, StringComparison.CurrentCultureIgnoreCase ) ).FirstOrDefault();

                // An unknown field name ends here with SERVER_ERR, and no dialog is shown.
                if ( field_definition == null )
                {
                    context.Logger.LogWarning( $"Field '{field_name}' does not exist. ProfileForm='{profile_form}'" );
                    context.LogUserErrorMessage( $"Field '{field_name}' does not exist." );
                    return ActionResult.SERVER_ERR;
                }

                // A table lookup takes precedence: when a field has both a Lookup and Selections,
                // only the lookup dialog is shown.
                if ( !string.IsNullOrEmpty( field_definition.Lookup ) )
                {
                    context.Logger.LogInformation( $"Displaying field's table lookup" );

                    // The using block disposes the WinForms dialog even though the method returns
                    // from inside it.
                    using ( var form = new LookupItemsForm() )
                    {
                        var has_selection = form.ShowDialog( context, position, client, field_definition.Prompt, field_definition.Lookup, field_definition.Name,
                                                 owner_handle, out selected_item );

                        // Only DialogResult.OK counts as a selection; any other dialog result
                        // becomes CANCELLED.
                        return has_selection == DialogResult.OK ? ActionResult.SUCCESS : ActionResult.CANCELLED;
                    }
                }
                else if ( field_definition.Selections != null && field_definition.Selections.Any() )
                {
                    context.Logger.LogInformation( $"Displaying field's selection list" );

                    // The display texts keep the order of Selections, so a chosen row index maps
                    // straight back to its entry.
                    var selection_list = field_definition.Selections.Select( selection => selection.Display ).ToList();

                    // This overload takes no preselection and returns the chosen rows as indices
                    // in selected_items instead of text.
                    var has_selection = context.GetService<IFormTools>().ShowChooseFromListForm( $"Field Selection List", field_definition.Prompt, selection_list,
                        null, false, out var selected_items, owner_handle: owner_handle );

                    if ( has_selection == ActionResult.SUCCESS )
                    {
                        // Returns the entry's Value, not the Display text the user saw. Example:
                        // if row 0 shows "Open" and its Value is "O", picking it returns "O".
                        selected_item = field_definition.Selections.ElementAt( selected_items.First() ).Value;
                        return ActionResult.SUCCESS;
                    }

                    return ActionResult.CANCELLED;
                }
                else
                {
                    // Reached when the field has neither a Lookup nor a non-empty Selections list.
                    context.Logger.LogWarning( $"Field '{field_name}' has no associated lookup or selction list. ProfileForm='{profile_form}'" );
                    context.LogUserErrorMessage( $"Field '{field_name}' has no associated lookup or selction list." );
                    return ActionResult.SERVER_ERR;
                }
            }
            catch ( Exception ex )
            {
                ex = FlattenException( ex );
                context.Logger.LogWarning( ex, ex.ToString() );
                context.LogUserErrorMessage( $"Select field lookup value failed. Error = {ex.Message}" );
                return ActionResult.SERVER_ERR;
            }
        }


        /// <summary>
        /// Shared by all three list methods so their error messages name the underlying exception
        /// rather than a wrapper.
        /// </summary>
        static private Exception FlattenException( Exception ex )
        {
            // Flatten collapses nested aggregates into one level, and InnerException is its first
            // inner exception, so when several failures are collected only the first is reported.
            // Other exceptions pass through unchanged.
            return ex is AggregateException agg_ex ? agg_ex.Flatten().InnerException : ex;
        }

    }
}
