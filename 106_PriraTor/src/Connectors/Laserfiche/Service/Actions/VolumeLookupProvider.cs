/*
 * Offers volume names as lookup choices and takes no lookup settings. LookupValuesAsync gets a
 * connection from the connector given to the constructor, using only the connection settings. It
 * reads the volume names and maps each to a lookup value. Failures come back as status codes:
 * authentication errors as AUTHENTICATION_FAILURE, everything else as CONNECTION_INVALID.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Laserfiche.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Service;
// The service SDK's context and settings (the client SDK, also imported, has its own).
using IContext = PriraTor.Connectors.Sdk.Service.IContext;
using ISettings = PriraTor.Connectors.Sdk.Service.ISettings;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.Laserfiche.Service.Actions
{
    internal class VolumeLookupProvider : ILookup
    {
        #region Private Fields
        private readonly Connector _connector;
        #endregion

        #region Constructors
        public VolumeLookupProvider(Connector connector)
        {
            _connector = connector;
        }
        #endregion

        #region IActionProvider
        /// <summary>
        /// No settings are needed here, so nothing is added and true is returned.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            return true;
        }
        #endregion

        #region ILookup
        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            try
            {
                // The connection is disposed when the method leaves, on success or through any of
                // the catches.
                using var connection = _connector.GetOrCreateConnection(context.Logger, connection_settings);

                // Each volume name serves as both label and value, so "Vol1" gives Name "Vol1" and
                // Value "Vol1".
                var lookup_values = connection.Instance.GetVolumeNames()
                    .Select(i => new LookupValue { Name = i, Value = i });

                return new LookupValuesResult(StatusCodes.SUCCESS, lookup_values);
            }
            catch (RuntimeNotFoundException ex)
            {
                return new LookupValuesResult(StatusCodes.CONNECTION_INVALID, ex.Message);
            }
            catch (AuthenticationException ex)
            {
                // Only authentication errors get a distinct status; the other catches both give
                // CONNECTION_INVALID.
                return new LookupValuesResult(StatusCodes.AUTHENTICATION_FAILURE, ex.Message);
            }
            catch (System.Exception ex)
            {
                return new LookupValuesResult(StatusCodes.CONNECTION_INVALID, ex.Message);
            }
        }
        #endregion
    }
}
