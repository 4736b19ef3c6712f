/*
 * Lets a user pick an Objective document type for a list field through an interactive browse
 * dialog. SettingDefinitions declares a visible scanner batch name and a hidden, stored form
 * position. ShowBrowseDialogAsync creates an API client from the connection settings and fetches
 * the current user to build the connection info. It then wraps both in a ServiceCollection, whose
 * scanner batch and document type services feed the browse form. The chosen value is returned
 * through display_values only, since the field reports no hidden data and values cannot be fetched
 * without the dialog.
 */
using System.Windows.Forms;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.UI.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
   internal class BrowseRalrotroDocumentTypes : IAsyncKfiBrowse
   {
      /// <summary>
      /// Setting key that SettingDefinitions declares and ShowBrowseDialogAsync reads back, so both
      /// must use this same constant.
      /// </summary>
      private const string SCANNER_BATCH = "ScannerBatch";
      /// <summary>
      /// Key of the hidden setting that holds the browse form position as text.
      /// </summary>
      private const string FORM_POSITION = "FormPosition";
      private readonly IApiClientFactory _clientFactory;

      public BrowseRalrotroDocumentTypes( IApiClientFactory client_factory )
      {
         _clientFactory = client_factory;
      }

      /// <summary>
      /// Reports false, so callers expect only display values, and ShowBrowseDialogAsync never
      /// fills hidden_values.
      /// </summary>
      public ActionResult FieldReturnsHiddenData( IContext context, ISettings connection_settings, ISettings kfi_field_settings, out Boolean returns_hidden_data )
      {
         returns_hidden_data = false;
         return ActionResult.Ok;
      }

      public Task<ActionResult> GetFieldValuesAsync( IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<String> display_values, List<String> hidden_values, CancellationToken cancellation_token )
      {
         // Values come only from the interactive dialog, so a call here throws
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
         setting_definitions.AddTextSetting( SCANNER_BATCH, "Scanner Batch", "Specify the name of the Objective Scanner Batch object to use to retrieve the list of valid Document Type names.", ConnectorTextBoxValidations.None );
         setting_definitions.AddTextSetting( FORM_POSITION, "Browse Form Position", "Browse Form Position" );
         // Hidden from the user, because it only carries the text later parsed by
         // WindowPosition.ReadFromString.
         setting_definitions[ FORM_POSITION ].Visible = false;

         return true;
      }

      public async Task<ActionResult> ShowBrowseDialogAsync( IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<String> display_values, List<String> hidden_values, CancellationToken cancellation_token )
      {
         try
         {
            // Any result other than Ok from the factory is passed straight back to the caller, and
            // nothing else runs.
            var result = _clientFactory.CreateApiClient( context, connection_settings, out var client, out _ );

            if ( result != ActionResult.Ok )
               return result;

            // The user id is needed to build ConnectionInfo, so this call must come before it.
            var user = await client.GetCurrentUserAsync().ConfigureAwait( false );
            var connection_info = new ConnectionInfo( client.BaseAddress!, user.Id );
            // Disposing the ServiceCollection also disposes client, so client must not be used
            // after this block ends.
            using ( var api_client = new ServiceCollection( context.Logger, client, connection_info ) )
            {
               // Surrounding parentheses are stripped, so "(Invoices)" becomes "Invoices". Both
               // "()" (which becomes empty) and a null value fail the next check.
               var batch_name = kfi_field_settings[ SCANNER_BATCH ].Value?.Trim( "()".ToCharArray() );
               if ( String.IsNullOrEmpty( batch_name ) )
               {
                  context.Logger.LogWarning( "Batch Name is required" );
                  context.LogUserErrorMessage( "Batch Name is required" );
                  return ActionResult.Error;
               }

               var window_manager = context.GetService<IWindowManager>()!;
               var form_position = new WindowPosition();
               // With no stored text, the form gets a default WindowPosition.
               if ( !String.IsNullOrEmpty( kfi_field_settings[ FORM_POSITION ].Value ) )
                  form_position.ReadFromString( kfi_field_settings[ FORM_POSITION ].Value );

               using ( var form = new RalroTroDocTypeBrowse_Form( context.Logger, window_manager, form_position,
                                                                api_client.ScannerBatchService, api_client.DocumentTypeService, batch_name ) )
               {
                  context.Logger.LogInformation( "Showing RALROTRO document types browse form" );
                  var ( dialog_result, field_value ) = form.ShowForm( context.OwnerWindowHandle );
                  context.Logger.LogInformation( "Closed RALROTRO document types browse form" );

                  // On OK the list is cleared and holds exactly one value. Any other dialog result
                  // returns Abort and leaves display_values unchanged.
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
            // Any exception, including one from the API calls, is logged in full, shown to the
            // user by its message only, and turned into Error.
            context.Logger.LogError( ex, ex.ToString() );
            context.LogUserErrorMessage( ex.Message );
            return ActionResult.Error;
         }
      }
   }
}
