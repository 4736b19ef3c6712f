/*
 * Service lookup action that mirrors the client browse action. It reads PatientId and UnlockCode
 * from the lookup settings, validates them and delegates to the injected IEncryptHandler.
 * Validation failures and exceptions come back as InvalidParameter results carrying a message
 * rather than as thrown exceptions. The work runs synchronously, and the result is wrapped with
 * Task.FromResult.
 */
using PriraTor.Connectors.Sdk.Core.Exceptions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Melviria.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Melviria.Service.Actions
{
	internal class Encryption : ILookup, IActionProvider
	{
		#region Constants

		private const string PATIENT_ID = "PatientId";
		private const string UNLOCK_CODE = "UnlockCode";

		#endregion

		#region Private Members

		private readonly Connector _connector;
		/// <summary>
		/// Set by the connector at registration; it decides whether lookups encrypt or decrypt.
		/// </summary>
		private readonly IEncryptHandler _encryptHandler;

		#endregion

		#region Constructors

		public Encryption(Connector connector, IEncryptHandler encrypt_handler)
		{
			_connector = connector;
			_encryptHandler = encrypt_handler;
		}

		#endregion

		#region Public Methods

		public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
		{
			// Add the Identifier Settings
			kfi_field_settings.AddTextSetting(PATIENT_ID, "Patient Id", "Enter the Patient Id to encrypt or decrypt", TextBoxValidations.None);
			kfi_field_settings.AddPasswordSetting(UNLOCK_CODE, "Unlock Code", "Specify the Unlock Code");

			return true;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Values are taken as stored, with no placeholder replacement, unlike the client action.
		/// </summary>
		private static EncryptionSettings LoadSettings(ISettings action_settings)
		{
			return new EncryptionSettings
			{
				PatientId = action_settings[PATIENT_ID].Value,
				UnlockCode = action_settings[UNLOCK_CODE].Value,
			};
		}

		#endregion

		#region ILookup Implementation

		public Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
		{
			try
			{
				// Load the Action Settings
				var action_settings = LoadSettings(lookup_settings);


				// If no patient id
				if (string.IsNullOrWhiteSpace(action_settings.PatientId) == true)
				{
					context.Logger.LogWarning("Patient ID is required to perform this operation");

					return Task.FromResult(new LookupValuesResult(StatusCodes.InvalidParameter, "Patient ID is required to perform this operation"));
				}

				// Variables
				int? unlock_code = null;

				// If Unlock code specified
				if (string.IsNullOrWhiteSpace(action_settings.UnlockCode) == false)
				{
					// Attempt to parse
					try { unlock_code = int.Parse(action_settings.UnlockCode); }
					catch
					{
						// Reached when int.Parse rejects the code, such as "12a" or a value beyond
						// int range. A blank code never gets here and leaves unlock_code null,
						// which selects the old scheme.
						context.Logger.LogWarning("Unlock Code is not a valid number");

						return Task.FromResult(new LookupValuesResult(StatusCodes.InvalidParameter, "Unlock Code is not a valid number"));
					}
				}


				// Encrypt
				return Task.FromResult(_encryptHandler.DoAction(context, action_settings.PatientId, unlock_code));
			}
			catch (Exception ex)
			{
				// Also catches failures from the handler, such as DecryptPatientId throwing, and
				// returns the exception message as an InvalidParameter result.
				context.Logger.LogWarning(ex, ex.ToString());

				return Task.FromResult(new LookupValuesResult(StatusCodes.InvalidParameter, ex.Message));
			}
		}

		#endregion
	}
}
