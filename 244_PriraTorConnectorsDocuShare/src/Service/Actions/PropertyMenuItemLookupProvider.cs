/*
 * Supplies lookup values by reading the menu items of one property of one object type from the
 * server. SettingDefinitions declares two text settings. LookupValuesAsync reads them back,
 * borrows a pooled connection through the connector, fetches the items and maps them to name/ID
 * pairs ordered by position. Failures, whether returned or thrown, come back as error results
 * rather than exceptions, and the finally block hands back any connection obtained.
 */
namespace PriraTor.Connectors.DocuShare.Service.Actions
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Extensions.Logging;
    using Sdk.Service;
    using Sdk.Service.Actions;
    using Sdk.Service.Actions.Lookup;
    using Sdk.Service.Authorisation;

    internal class PropertyMenuItemLookupProvider: ILookup
    {
        /// <summary>
        /// These keys must match between SettingDefinitions and LoadSettings.
        /// </summary>
        private const string OBJECT_TYPE = "ObjectType";
        private const string OBJECT_PROPERTY = "ObjectProperty";

        private readonly Connector _connector;

        public PropertyMenuItemLookupProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            // Both settings have no validation and an empty default, so blank values are caught
            // later in LookupValuesAsync.
            lookup_settings.AddTextSetting(OBJECT_TYPE, "Object Type", "The object type that the field belongs to.", TextBoxValidations.None, "");
            lookup_settings.AddTextSetting(OBJECT_PROPERTY, "Lookup Property", "The property to retrieve menu items from.", TextBoxValidations.None, "");
            return true;
        }
         
        private static PropertyMenuItemLookupProviderSettings LoadSettings(ISettings action_settings)
        {
            return new PropertyMenuItemLookupProviderSettings
            {
                ObjectType = action_settings[OBJECT_TYPE].Value,
                LookupProperty = action_settings[OBJECT_PROPERTY].Value
            };
        }

        /// <summary>
        /// Runs synchronously and wraps the result in a completed task. The cancellation token is
        /// not consulted.
        /// </summary>
        public Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            Library.IPooledConnection connection = null;

            try
            {
                PropertyMenuItemLookupProviderSettings settings = LoadSettings(lookup_settings);

                // Both settings are checked before connecting, so invalid settings never take a
                // pool slot.
                if (string.IsNullOrWhiteSpace(settings.ObjectType))
                {
                    context.Logger.LogWarning("Object Type is required");
                    return Task.FromResult(new LookupValuesResult(StatusCodes.Error, "Object Type is required"));
                }

                if (string.IsNullOrWhiteSpace(settings.LookupProperty))
                {
                    context.Logger.LogWarning("Lookup field parameter is blank");
                    return Task.FromResult(new LookupValuesResult(StatusCodes.Error, "Lookup field parameter is blank"));
                }

                // Any connection assigned here is disposed in the finally block, which returns it
                // to the pool.
                if (_connector.CreateConnection(context, connection_settings, out connection) != StatusCodes.Ok)
                {
                    context.Logger.LogWarning("Error logging on");
                    return Task.FromResult(new LookupValuesResult(StatusCodes.Error, "Error logging on"));
                }

                var client = connection.Instance;

                context.Logger.LogInformation("Getting property menu items");
                var propertyMenuItems = client.GetPropertyMenuItems(settings.ObjectType, settings.LookupProperty);
                if (!propertyMenuItems.Success)
                {
                    return Task.FromResult(new LookupValuesResult(StatusCodes.Error, propertyMenuItems.ErrorMessage));
                }

                // Sorts by Position ascending and maps each item's Value to Name and its ID to
                // Value. For example, (pos 2, B, 7) and (pos 1, A, 3) give A→3, then B→7.
                var lookup_values = propertyMenuItems.Value?.OrderBy(prop_item => prop_item.Position).Select(prop_item => new LookupValue
                {
                    Name  = prop_item.Value,
                    Value = prop_item.ID,
                });

                // A null item list yields an empty success rather than an error.
                return Task.FromResult(new LookupValuesResult(StatusCodes.Ok, lookup_values ?? Enumerable.Empty<LookupValue>()));
            }
            catch (Exception e)
            {
                // Any exception is logged in full and reported by its message only.
                context.Logger.LogWarning(e, e.ToString());
                return Task.FromResult(new LookupValuesResult(StatusCodes.Error, e.Message));
            }
            finally
            {
                // While the pool is alive this returns the entry for reuse rather than closing its
                // client.
                connection?.Dispose();
            }
        }
    }

    /// <summary>
    /// Init-only snapshot of the two lookup settings.
    /// </summary>
    internal class PropertyMenuItemLookupProviderSettings
    {
        public string ObjectType { get; init; }

        public string LookupProperty { get; init; }
    }
}
