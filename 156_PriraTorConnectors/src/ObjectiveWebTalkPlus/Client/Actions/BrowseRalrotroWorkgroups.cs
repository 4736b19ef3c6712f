/*
 * Lets a user pick an Objective workgroup for a list field through an interactive browse dialog.
 * The scanner batch named in the field settings is passed to the form together with the scanner
 * batch and workgroup services. An API client built from the connection settings and the current
 * user's id form a ServiceCollection that provides those services for the lifetime of the dialog.
 * Only display_values receives the chosen workgroup, since the field reports no hidden data and
 * has no non-interactive value lookup.
 */
using System.Windows.Forms;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.UI.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
   internal class BrowseRalrotroWorkgroups : IAsyncKfiBrowse
   {
      /// <summary>
      /// Shared key between SettingDefinitions and ShowBrowseDialogAsync, naming the scanner batch
      /// that limits the workgroup list.
      /// </summary>
      private const string SCANNER_BATCH = "ScannerBatch";
      /// <summary>
      /// Key of the hidden setting that stores the browse form position as text.
      /// </summary>
      private const string FORM_POSITION = "FormPosition";
      private readonly IApiClientFactory _clientFactory;

      public BrowseRalrotroWorkgroups( IApiClientFactory client_factory )
      {
         _clientFactory = client_factory;
      }

      /// <summary>
      /// Always false, because ShowBrowseDialogAsync never adds to hidden_values.
      /// </summary>
      public ActionResult FieldReturnsHiddenData( IContext context, ISettings connection_settings, ISettings kfi_field_settings, out Boolean returns_hidden_data )
      {
         returns_hidden_data = false;
         return ActionResult.Ok;
      }

      public Task<ActionResult> GetFieldValuesAsync( IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<String> display_values, List<String> hidden_values, CancellationToken cancellation_token )
      {
         // No value list is produced outside the dialog, so a call here throws
         // NotSupportedException.
         throw new NotSupportedException();
      }

      public ActionResult GetKfiFieldType( IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type )
      {
         field_type = KfiFieldTypes.List;

         return ActionResult.Ok;
      }

      public Boolean SettingDefinitions( IContext context, ISettings setting_definitions )
      {
         setting_definitions.AddTextSetting( SCANNER_BATCH, "Scanner Batch", "Specify the name of the Objective Scanner Batch object to use to determine the list of valid workgroups.", ConnectorTextBoxValidations.None );
         setting_definitions.AddTextSetting( FORM_POSITION, "Browse Form Position", "Browse Form Position" );
         // Kept out of view, since it only holds position text for WindowPosition.ReadFromString.
         setting_definitions[ FORM_POSITION ].Visible = false;

         return true;
      }

      public async Task<ActionResult> ShowBrowseDialogAsync( IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<String> display_values, List<String> hidden_values, CancellationToken cancellation_token )
      {
         try
         {
            // A non-Ok factory result ends the action immediately with that same result.
            var result = _clientFactory.CreateApiClient( context, connection_settings, out var client, out _ );

            if ( result != ActionResult.Ok )
               return result;

            // This must run before ConnectionInfo is built, because ConnectionInfo takes the
            // user's id.
            var user = await client.GetCurrentUserAsync().ConfigureAwait( false );
            var connection_info = new ConnectionInfo( client.BaseAddress!, user.Id );
            // Ending this block disposes the ServiceCollection and, through it, client.
            using ( var api_client = new ServiceCollection( context.Logger, client, connection_info ) )
            {
               // Leading and trailing parentheses are removed, so "(Batch A)" becomes "Batch A". A
               // value of "()" ends up empty and null stays null, and both are rejected below.
               var batch_name = kfi_field_settings[ SCANNER_BATCH ].Value?.Trim( "()".ToCharArray() );
               if ( String.IsNullOrEmpty( batch_name ) )
               {
                  context.Logger.LogWarning( "Batch Name is required" );
                  context.LogUserErrorMessage( "Batch Name is required" );
                  return ActionResult.Error;
               }

               var window_manager = context.GetService<IWindowManager>()!;
               var form_position = new WindowPosition();
               // Without saved position text the form opens with a default WindowPosition.
               if ( !String.IsNullOrEmpty( kfi_field_settings[ FORM_POSITION ].Value ) )
                  form_position.ReadFromString( kfi_field_settings[ FORM_POSITION ].Value );

               using ( var form = new RalroTroWorkgroupsBrowse_Form( context.Logger, window_manager, form_position,
                                                                api_client.ScannerBatchService, api_client.WorkgroupService, batch_name ) )
               {
                  context.Logger.LogInformation( "Showing RALROTRO workgroups browse form" );
                  var ( dialog_result, field_value ) = form.ShowForm( context.OwnerWindowHandle );
                  context.Logger.LogInformation( "Closed RALROTRO workgroups browse form" );

                  // OK replaces the whole list with the single chosen workgroup. Cancel or any
                  // other result returns Abort and leaves the list untouched.
                  if ( dialog_result == DialogResult.OK )
                  {
                     display_values.Clear();
                     display_values.Add( field_value );
                     return ActionResult.Ok;
                  }

                  return ActionResult.Abort;
               }
            }
         }
         catch ( Exception ex )
         {
            // Every exception ends up here, is logged with its full text, is shown to the user by
            // message only, and returns Error.
            context.Logger.LogError( ex, ex.ToString() );
            context.LogUserErrorMessage( ex.Message );
            return ActionResult.Error;
         }
      }
   }
}
