/*
 * Exposes a plugin's field-browse operations on KfiInterface as validation calls, using the same
 * pattern as the upload service: run a lambda through PluginInvoker.Execute, map parameters in,
 * call the plugin with ref arguments, and turn exceptions into ErrorInfo. Except
 * GetValidationParameters, every call first adds a ValidationModeSettingHandler(true) to the
 * current PluginScope's setting handlers. ValidateField counts a value as valid when the browse
 * returns status 1 and its first display value matches the original, ignoring case and surrounding
 * whitespace. It then reads the validation error message from the handler added earlier.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using PriraTor.PluginHost.Shared.PluginHostServices.Mappers;
using PriraTor.PluginHost.SettingHandlers;

namespace PriraTor.PluginHost;

internal sealed class ValidationService : Shared.PluginHostServices.IValidationService
{
	private readonly UserConfigurableParameterMapper _parameterMapper = new();

	private readonly PluginInvoker _pluginInvoker;
	private readonly ILogger _logger;

	public ValidationService(PluginInvoker plugin_invoker, ILogger logger)
	{
		this._pluginInvoker = plugin_invoker;
		this._logger = logger;
	}

	public Result<UserConfigurableParameter[]> GetValidationParameters(GetCustomParametersRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<UserConfigurableParameter[]>(
				request.Context,
				plugin =>
				{
					// Validation parameters are the plugin's field-browse parameters.
					var parameters = plugin.KfiInterface.FieldBrowseParameters;
					return this._parameterMapper.ToGrpc(parameters ?? []);
				}
			);
		}
		catch (Exception ex)
		{
			return ErrorInfo.FromException(ex);
		}
	}

	public Result<EditCustomParameterResult> EditCustomParameter(EditCustomParameterRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<EditCustomParameterResult>(
				request.Context,
				plugin =>
				{
					// Added before the plugin call, so the handler is already in the scope's
					// handler list while the plugin runs.
					this.AddSettingsHandlers();

					var parameters = this._parameterMapper.FromGrpc(request.Parameters ?? []);
					var value      = request.CurrentValue ?? string.Empty;

					int status = plugin.KfiInterface.EditCustomParameter(
						request.ParameterId,
						ref parameters,
						ref value
					);

					return new EditCustomParameterResult
					{
						Status            = status,
						NewValue          = value,
						UserErrorMessages = PluginScope.Current.ConsumeUserErrorMessages(),
					};
				}
			);
		}
		catch (Exception ex)
		{
			return ErrorInfo.FromException(ex);
		}
	}

	public Result<ValidateFieldResult> ValidateField(ValidateFieldRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<ValidateFieldResult>(
				request.Context,
				plugin =>
				{
					this.AddSettingsHandlers();

					var parameters     = this._parameterMapper.FromGrpc(request.FieldParameters ?? []);
					var display_values = request.DisplayValues ?? [];
					var hidden_values  = request.HiddenValues ?? [];

					// Taken before BrowseField because the plugin may change or replace
					// display_values through the ref argument. For example, " ABC " becomes "ABC".
					var original_display_value = display_values.FirstOrDefault()?.Trim() ?? string.Empty;

					int status = plugin.KfiInterface.BrowseField(ref parameters, ref display_values, ref hidden_values);

					// Stays false for any status other than 1 and for a null or empty result
					// array.
					bool values_are_valid = false;

					// Continuing the example, a returned "abc" with status 1 matches "ABC" under
					// the case-insensitive comparison, so the value is valid.
					if (status == 1 && display_values is { Length: > 0 })
					{
						var new_display_value = display_values.First()?.Trim() ?? string.Empty;

						values_are_valid = string.Equals(
							new_display_value,
							original_display_value,
							StringComparison.CurrentCultureIgnoreCase
						);
					}

					// Returns the handler added at the start of this lambda, which holds whatever
					// error message was set during the browse.
					var validation_mode_setting_handler = this.GetValidationModeSettingHandler();

					return new ValidateFieldResult
					{
						Status                   = status,
						ValuesAreValid           = values_are_valid,
						ValidationErrorMessage   = validation_mode_setting_handler.ValidationErrorMessage,
						UserErrorMessages        = PluginScope.Current.ConsumeUserErrorMessages(),
					};
				}
			);
		}
		catch (Exception ex)
		{
			return ErrorInfo.FromException(ex);
		}
	}

	public Result<int> FieldUsesOwnDialog(FieldUsesOwnDialogRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<int>(
				request.Context,
				plugin =>
				{
					this.AddSettingsHandlers();

					var parameters = this._parameterMapper.FromGrpc(request.FieldParameters ?? []);

					return plugin.KfiInterface.FieldUsesOwnDialog(ref parameters);
				}
			);
		}
		catch (Exception ex)
		{
			return ErrorInfo.FromException(ex);
		}
	}

	public Result<int> FieldReturnsHiddenData(FieldReturnsHiddenDataRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<int>(
				request.Context,
				plugin =>
				{
					this.AddSettingsHandlers();

					var parameters = this._parameterMapper.FromGrpc(request.FieldParameters ?? []);

					return plugin.KfiInterface.FieldReturnsHiddenData(ref parameters);
				}
			);
		}
		catch (Exception ex)
		{
			return ErrorInfo.FromException(ex);
		}
	}

	/// <summary>
	/// Each call adds a new instance; nothing here removes it afterwards.
	/// </summary>
	private void AddSettingsHandlers()
	{
		PluginScope.Current.SettingHandlers.Add(
			new ValidationModeSettingHandler(true)
		);
	}

	private ValidationModeSettingHandler GetValidationModeSettingHandler()
	{
		// First throws when no handler of this type is present, so this must run after
		// AddSettingsHandlers in the same scope.
		return PluginScope.Current.SettingHandlers.OfType<ValidationModeSettingHandler>().First();
	}
}
