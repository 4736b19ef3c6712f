// Missing from the shipped part: the import service that Program serves, written as its siblings UploadService and ValidationService are.
using Microsoft.Extensions.Logging;
using System;
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using PriraTor.PluginHost.Shared.PluginHostServices.Mappers;

namespace PriraTor.PluginHost;

/// <summary>
/// Exposes a plugin's job import remotely; every method runs the plugin through PluginInvoker and turns any
/// exception into an ErrorInfo result.
/// </summary>
internal sealed class ImportService : Shared.PluginHostServices.IImportService
{
	/// <summary>
	/// Converts request parameter arrays into plugin parameters (FromGrpc) and plugin parameters
	/// back out (ToGrpc).
	/// </summary>
	private readonly UserConfigurableParameterMapper _parameterMapper = new();

	private readonly PluginInvoker _pluginInvoker;
	private readonly ILogger _logger;

	public ImportService(PluginInvoker plugin_invoker, ILogger logger)
	{
		this._pluginInvoker = plugin_invoker;
		this._logger = logger;
	}

	public Result<UserConfigurableParameter[]> GetImportParameters(GetCustomParametersRequest request)
	{
		try
		{
			// A null ImportParameters list from the plugin is returned as an empty array; failures
			// become ErrorInfo in the catch.
			return this._pluginInvoker.Execute<UserConfigurableParameter[]>(
				request.Context,
				plugin => this._parameterMapper.ToGrpc(plugin.ImportInterface.ImportParameters ?? [])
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
					// A null current value reaches the plugin as an empty string; the value it
					// writes back through ref becomes NewValue.
					var value      = request.CurrentValue ?? string.Empty;

					int status = plugin.ImportInterface.EditCustomParameter(request.ParameterId, ref parameters, ref value);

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

	public Result<ImportDocumentResult> ImportDocument(ImportDocumentRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<ImportDocumentResult>(
				request.Context,
				plugin =>
				{
					var parameters    = this._parameterMapper.FromGrpc(request.ImportParameters ?? []);
					// Starts empty; the plugin reports the path of the imported document by
					// writing it through ref.
					var document_path = string.Empty;

					// Folder and file-type arguments go to the plugin as the request holds them,
					// with no null replacement.
					int status = plugin.ImportInterface.ImportDocument(
						request.ImportFolder,
						ref parameters,
						request.ImportFileTypes,
						request.DeleteFileTypes,
						ref document_path
					);

					// The document reference is only queried, with this service's logger, when the
					// plugin returned status 1; for any other status it is null. Error messages
					// are read after the import so its messages are included.
					return new ImportDocumentResult
					{
						Status               = status,
						ReturnedDocumentPath = document_path,
						DocumentReference    = status == 1 ? new DocumentReferenceQuery(plugin, this._logger).QueryOrNull() : null,
						UserErrorMessages    = PluginScope.Current.ConsumeUserErrorMessages(),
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
