/*
 * Supplies the list of ECM views as lookup values. SettingDefinitions and LoadSettings handle one
 * check box that decides whether each view's id appears in its label. LookupValuesAsync opens a
 * pooled connection through the shared CmisConnector and fetches the views. It maps each view
 * through CreateValue and sorts the results by label. Any failure is reported as a result rather
 * than thrown, and the connection is disposed in the finally block.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions
{
    #region Using Directives

    using Microsoft.Extensions.Logging;

    using VelviNix.Ecm.Library;

    #endregion Using Directives

    internal class ViewLookupProvider : Sdk.Service.Actions.ILookup
    {
        #region Variables

        /// <summary>
        /// Key of the check box setting, shared by SettingDefinitions and LoadSettings.
        /// </summary>
        private const string DISPLAY_IDS = "DisplayIds";

        private readonly CmisConnector _connector;

        #endregion Variables

        #region Constructors

        public ViewLookupProvider(CmisConnector connector)
        {
            _connector = connector;
        }

        #endregion Constructors

        #region ILookup Members

        public bool SettingDefinitions(Sdk.Service.IContext context, Sdk.Service.ISettings setting_definitions)
        {
            setting_definitions.AddCheckBoxSetting(
                DISPLAY_IDS, "Display Ids", "Include view id in description.", "false", "true");

            return true;
        }

        private static ViewLookupProviderSettings LoadSettings(Sdk.Service.ISettings action_settings)
        {
            return new ViewLookupProviderSettings()
            {
                DisplayIds = action_settings[DISPLAY_IDS].Checked,
            };
        }

        /// <summary>
        /// Any exception is logged with its full text and returned as a Failed result carrying the
        /// exception's message.
        /// </summary>
        public async Task<Sdk.Service.Actions.Lookup.LookupValuesResult> LookupValuesAsync(
            Sdk.Service.IContext context, Sdk.Service.ISettings connection_settings,
            Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, Sdk.Service.ISettings lookup_settings,
            CancellationToken cancellation_token)
        {
            #region Error handling

            // Declared before the try so that the finally block can dispose whatever
            // CreateConnection put in it, on every exit path.
            Library.IPooledConnection? disposable = null;

            try
            {
                #endregion Error handling

                var settings = LoadSettings(lookup_settings);

                (Sdk.Service.StatusCodes status_code, string error_message) = _connector.CreateConnection(
                    context, connection_settings, client_authorisation, out disposable
                );

                // Connection failures keep their original status code and message.
                if (status_code != Sdk.Service.StatusCodes.Successful)
                {
                    context.Logger.LogWarning(error_message);
                    return new Sdk.Service.Actions.Lookup.LookupValuesResult(status_code, error_message);
                }

                IEcmClient client = disposable.Instance;

                context.Logger.LogInformation("Getting views list");

                var result = client.GetViews(true);
                if (result.Success == false)
                {
                    return new Sdk.Service.Actions.Lookup.LookupValuesResult(
                        Sdk.Service.StatusCodes.Failed, result.ErrorMessage
                    );
                }

                // Sorting happens after CreateValue, so it uses the final label, including any id
                // suffix. A null view list leaves return_values null, and the next step replaces
                // it with an empty list.
                var return_values = result.Value?
                   .Select(
                        view => CreateValue(
                           view, settings
                        )
                    )
                   .OrderBy(view => view.Name)
                   .ToList();

                if (return_values == null)
                {
                    return_values = new System.Collections.Generic.List<Sdk.Service.Actions.Lookup.LookupValue>();
                }

                return new Sdk.Service.Actions.Lookup.LookupValuesResult(
                    Sdk.Service.StatusCodes.Successful, return_values
                );

                #region Error handling
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(
                    exception, exception.ToString()
                );

                return new Sdk.Service.Actions.Lookup.LookupValuesResult(
                    Sdk.Service.StatusCodes.Failed, exception.Message
                );
            }
            finally
            {
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            #endregion Error handling
        }

        /// <summary>
        /// Uses DisplayName as the label and ViewName as the stored value. With DisplayIds set, a
        /// view shown as Invoices with the name inv01 gets the label "Invoices [inv01]".
        /// </summary>
        internal static Sdk.Service.Actions.Lookup.LookupValue CreateValue(
            Library.Models.ViewLevelInfo view,
            ViewLookupProviderSettings settings)
        {
            var output = new Sdk.Service.Actions.Lookup.LookupValue()
            {
                Name = view.DisplayName,
                Value = view.ViewName,
            };

            if (settings.DisplayIds == true)
            {
                output.Name = $"{output.Name} [{view.ViewName}]";
            }

            return output;
        }

        #endregion ILookup Members
    }
}
