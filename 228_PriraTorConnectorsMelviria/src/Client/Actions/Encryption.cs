/*
 * Client-side browse action that turns the PatientId and UnlockCode field settings into one
 * encrypted or decrypted value. ShowBrowseDialog loads both settings through LoadSettings and
 * validates them. It then passes the id and the optional numeric code to the injected
 * IEncryptHandler, which writes the result into display_values. The same class serves both
 * directions, and only the handler chosen at registration differs. Any failure is logged, shown to
 * the user and returned as InvalidSettingsValue.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Melviria.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Melviria.Client.Actions
{
	internal class Encryption : IKfiBrowse, IActionProvider
	{
		#region Constants

		/// <summary>
		/// These keys are used by both SettingDefinitions and LoadSettings and must match in both
		/// places, so LoadSettings reads the values that SettingDefinitions declared.
		/// </summary>
		private const string PATIENT_ID = "PatientId";
		private const string UNLOCK_CODE = "UnlockCode";

		#endregion

		#region Private Members

		private readonly Connector _connector;
		/// <summary>
		/// Chosen by the connector at registration; it decides whether ShowBrowseDialog encrypts or
		/// decrypts.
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

		public virtual bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
		{
			// Add the Identifier Settings
			kfi_field_settings.AddTextSetting(PATIENT_ID, "Patient Id", "Enter the Patient Id to encrypt or decrypt", ConnectorTextBoxValidations.None);
			kfi_field_settings.AddPasswordSetting(UNLOCK_CODE, "Unlock Code", "Specify the Unlock Code");

			return true;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Placeholders are resolved before validation, so a setting that expands to blank text
		/// counts as a missing patient id or a missing unlock code.
		/// </summary>
		private static EncryptionSettings LoadSettings(IContext context, ISettings action_settings)
		{
			return new EncryptionSettings
			{
				PatientId = context.ReplacePlaceholders(action_settings[PATIENT_ID].Value),
				UnlockCode = context.ReplacePlaceholders(action_settings[UNLOCK_CODE].Value),

			};
		}

		#endregion

		#region IKfiBrowse Implementation

		public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
		{
			// Set the hidden data flag
			returns_hidden_data = false;


			return ActionResult.Success;
		}

		public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Values for this field come from ShowBrowseDialog; GetFieldValues throws
		/// NotSupportedException on every call.
		/// </summary>
		public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
		{
			// Set the Field Type
			field_type = KfiFieldTypes.ValidatedListField;


			return ActionResult.Success;
		}

		public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
		{
			try
			{
				// Load the Action Settings
				var action_settings = LoadSettings(context, kfi_field_settings);


				// If no patient id
				if (string.IsNullOrWhiteSpace(action_settings.PatientId) == true)
				{
					context.Logger.LogWarning("Patient ID is required to perform this operation");
					context.LogUserErrorMessage("Patient ID is required to perform this operation");

					return ActionResult.InvalidSettingsValue;
				}

				// Variables
				int? unlock_code = null;

				// If Unlock code specified
				if(string.IsNullOrWhiteSpace(action_settings.UnlockCode) == false)
				{
					// Attempt to parse
					try { unlock_code = int.Parse(action_settings.UnlockCode); }
					catch
					{
						// Reached for text that int.Parse rejects, such as "12a", or a number
						// outside int range such as "3000000000". Surrounding spaces alone do not
						// reach here, because int.Parse accepts them. A blank code never gets here
						// and stays null, which selects the old scheme.
						context.Logger.LogWarning("Unlock Code is not a valid number");
						context.LogUserErrorMessage("Unlock Code is not a valid number");

						return ActionResult.InvalidSettingsValue;
					}
				}


				// Encrypt
				return _encryptHandler.DoAction(context, display_values, action_settings.PatientId, unlock_code);
			}
			catch (Exception ex)
			{
				// Also catches exceptions from the handler, such as DecryptPatientId failing to
				// produce a number, so the dialog gets InvalidSettingsValue instead of an
				// unhandled exception.
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");

				return ActionResult.InvalidSettingsValue;
			}
		}
		#endregion
	}
}
