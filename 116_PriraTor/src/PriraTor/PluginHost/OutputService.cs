// Missing from the shipped part: the output service that Program serves, written as its siblings UploadService and ValidationService are.
using Microsoft.Extensions.Logging;
using System;
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using PriraTor.PluginHost.Shared.PluginHostServices.Mappers;

namespace PriraTor.PluginHost;

/// <summary>
/// Exposes a plugin's job output remotely; every method runs the plugin through PluginInvoker and turns any
/// exception into an ErrorInfo result.
/// </summary>
internal sealed class OutputService : Shared.PluginHostServices.IOutputService
{
	/// <summary>
	/// Converts between request parameter arrays and the plugin's parameter types, in both
	/// directions.
	/// </summary>
	private readonly UserConfigurableParameterMapper _parameterMapper = new();

	private readonly PluginInvoker _pluginInvoker;
	private readonly ILogger _logger;

	public OutputService(PluginInvoker plugin_invoker, ILogger logger)
	{
		this._pluginInvoker = plugin_invoker;
		this._logger = logger;
	}

	public Result<UserConfigurableParameter[]> GetOutputParameters(GetCustomParametersRequest request)
	{
		try
		{
			// A null OutputParameters list from the plugin is returned as an empty array.
			return this._pluginInvoker.Execute<UserConfigurableParameter[]>(
				request.Context,
				plugin => this._parameterMapper.ToGrpc(plugin.OutputInterface.OutputParameters ?? [])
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
					var parameters = this._parameterMapper.FromGrpc(request.Parameters ?? []);
					// Null becomes an empty string before the ref call; the plugin's rewritten
					// value is returned as NewValue.
					var value      = request.CurrentValue ?? string.Empty;

					int status = plugin.OutputInterface.EditCustomParameter(request.ParameterId, ref parameters, ref value);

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

	public Result<OutputDocumentResult> OutputDocument(OutputDocumentRequest request)
	{
		try
		{
			// Exceptions thrown inside the plugin or the invoker are caught below and returned as
			// ErrorInfo.
			return this._pluginInvoker.Execute<OutputDocumentResult>(
				request.Context,
				plugin =>
				{
					// Null OutputParameters in the request become an empty array before mapping,
					// so the ref argument is never null.
					var parameters = this._parameterMapper.FromGrpc(request.OutputParameters ?? []);

					// DocumentPath and PreviousDocumentReference are passed straight through; only
					// the parameters go by ref.
					int status = plugin.OutputInterface.OutputDocument(request.DocumentPath, ref parameters, request.PreviousDocumentReference);

					// Only status 1 triggers the document reference query, which uses this
					// service's logger; any other status leaves DocumentReference null. Error
					// messages are collected after the plugin call so this output's messages are
					// included.
					return new OutputDocumentResult
					{
						Status            = status,
						DocumentReference = status == 1 ? new DocumentReferenceQuery(plugin, this._logger).QueryOrNull() : null,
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
}
