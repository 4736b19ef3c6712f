// Missing from the shipped part: the KFI browse service that Program serves, written as its siblings UploadService and ValidationService are.
using Microsoft.Extensions.Logging;
using System;
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using PriraTor.PluginHost.Shared.PluginHostServices.Mappers;

namespace PriraTor.PluginHost;

/// <summary>
/// Exposes a plugin's KFI field browsing remotely; every method runs the plugin through PluginInvoker and turns any
/// exception into an ErrorInfo result.
/// </summary>
internal sealed class BrowseService : Shared.PluginHostServices.IBrowseService
{
	/// <summary>
	/// One mapper per service turns the plugin's parameter arrays into the wire form (ToGrpc) and
	/// request arrays back into the plugin's form (FromGrpc).
	/// </summary>
	private readonly UserConfigurableParameterMapper _parameterMapper = new();

	private readonly PluginInvoker _pluginInvoker;
	private readonly ILogger _logger;

	public BrowseService(PluginInvoker plugin_invoker, ILogger logger)
	{
		this._pluginInvoker = plugin_invoker;
		this._logger = logger;
	}

	/// <summary>
	/// Reads the plugin's KFI browse parameter list; a null list is sent as an empty array.
	/// </summary>
	public Result<UserConfigurableParameter[]> GetBrowseParameters(GetCustomParametersRequest request)
	{
		try
		{
			// Any exception from the invoker or the plugin lands in the catch below and is
			// returned as an ErrorInfo result instead of reaching the remote caller.
			return this._pluginInvoker.Execute<UserConfigurableParameter[]>(
				request.Context,
				plugin => this._parameterMapper.ToGrpc(plugin.KfiInterface.FieldBrowseParameters ?? [])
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
					// Null request arrays and values are replaced with empty ones, so the plugin
					// never receives null through its ref arguments.
					var parameters = this._parameterMapper.FromGrpc(request.Parameters ?? []);
					var value      = request.CurrentValue ?? string.Empty;

					// The plugin may rewrite value through ref; whatever it leaves there is
					// returned as NewValue with its status code.
					int status = plugin.KfiInterface.EditCustomParameter(request.ParameterId, ref parameters, ref value);

					// User error messages are read from the current PluginScope after the plugin
					// call, so messages it raised during that call are included.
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

	public Result<BrowseFieldResult> BrowseField(BrowseFieldRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<BrowseFieldResult>(
				request.Context,
				plugin =>
				{
					var parameters     = this._parameterMapper.FromGrpc(request.FieldParameters ?? []);
					var display_values = request.DisplayValues ?? [];
					var hidden_values  = request.HiddenValues ?? [];

					// All three arrays go by ref: the plugin fills display_values and
					// hidden_values, and those same variables are returned.
					int status = plugin.KfiInterface.BrowseField(ref parameters, ref display_values, ref hidden_values);

					return new BrowseFieldResult
					{
						Status            = status,
						DisplayValues     = display_values,
						HiddenValues      = hidden_values,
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

	public Result<int> FieldUsesOwnDialog(FieldUsesOwnDialogRequest request)
	{
		try
		{
			// The plugin's int answer is returned as is; its meaning is set by the plugin
			// interface.
			return this._pluginInvoker.Execute<int>(
				request.Context,
				plugin =>
				{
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
}
