/*
 * Adapts a plugin's upload operations to the host's upload service contract. Each method passes a
 * lambda to PluginInvoker.Execute together with the request's context; inside it, contract-side
 * parameters and fields are converted to plugin types by the two mappers, the plugin's
 * UploadInterface is called with ref arguments, and the values it writes back are mapped into a
 * result. Most methods also collect user error messages from PluginScope.Current right after the
 * plugin call. Any exception is caught and returned as an ErrorInfo, which converts to a failed
 * Result.
 */
using Microsoft.Extensions.Logging;
using System;
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using PriraTor.PluginHost.Shared.PluginHostServices.Mappers;

namespace PriraTor.PluginHost;

internal sealed class UploadService : Shared.PluginHostServices.IUploadService
{
	/// <summary>
	/// Converters between contract-side and plugin-side shapes, created once per service and reused
	/// by every call.
	/// </summary>
	private readonly UserConfigurableParameterMapper _parameterMapper = new();
	private readonly UploadTargetFieldMapper _fieldMapper = new();

	private readonly PluginInvoker _pluginInvoker;
	private readonly ILogger _logger;

	public UploadService(PluginInvoker plugin_invoker, ILogger logger)
	{
		this._pluginInvoker = plugin_invoker;
		this._logger = logger;
	}

	public Result<UserConfigurableParameter[]> GetUploadParameters(GetCustomParametersRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<UserConfigurableParameter[]>(
				request.Context,
				plugin =>
				{
					var parameters = plugin.UploadInterface.UploadParameters;
					// A null parameter array from the plugin is mapped as an empty one.
					return this._parameterMapper.ToGrpc(parameters ?? []);
				}
			);
		}
		catch (Exception ex)
		{
			return ErrorInfo.FromException(ex);
		}
	}

	public Result<bool> AllowArbitraryFieldNameEntry(AllowArbitraryFieldNameEntryRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<bool>(
				request.Context,
				plugin =>
				{
					// A missing parameter list in the request becomes an empty array; whatever the
					// plugin writes back through the ref argument is not returned.
					var parameters = this._parameterMapper.FromGrpc(request.UploadParameters ?? []);

					return plugin.UploadInterface.AllowArbitraryFieldNameEntry(ref parameters);
				}
			);
		}
		catch (Exception ex)
		{
			return ErrorInfo.FromException(ex);
		}
	}

	public Result<BrowseStaticFieldValueResult> BrowseStaticFieldValue(BrowseStaticFieldValueRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<BrowseStaticFieldValueResult>(
				request.Context,
				plugin =>
				{
					var parameters = this._parameterMapper.FromGrpc(request.UploadParameters ?? []);
					var fields = this._fieldMapper.FromGrpc(request.UploadFields ?? []);
					// A null current value is sent as an empty string; value then carries the
					// plugin's edited text back as NewValue.
					string value = request.CurrentValue ?? string.Empty;

					int status = plugin.UploadInterface.BrowseStaticFieldValue(
						request.FieldName,
						ref value,
						ref parameters,
						ref fields
					);

					// Status is passed through as the plugin's raw integer; its meaning is the
					// plugin's.
					return new BrowseStaticFieldValueResult
					{
						Status          = status,
						NewValue        = value,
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

	public Result<EditCustomParameterResult> EditCustomParameter(EditCustomParameterRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<EditCustomParameterResult>(
				request.Context,
				plugin =>
				{
					var parameters = this._parameterMapper.FromGrpc(request.Parameters ?? []);
					var value = request.CurrentValue ?? "";

					var status = plugin.UploadInterface.EditCustomParameter(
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

	public Result<GetBuiltInUploadFieldsResult> GetBuiltinUploadFields(GetBuiltInUploadFieldsRequest request)
	{
		try
		{
			// Declared outside the lambda so the captured variable keeps the plugin's ref
			// assignment and can be mapped after Execute returns. Unlike the other calls, this one
			// gathers no user error messages.
			PriraTor.Interfaces.UploadTargetField[] upload_fields = [];

			int status = this._pluginInvoker.Execute<int>(
				request.Context,
				plugin => plugin.UploadInterface.GetBuiltinUploadFields(ref upload_fields)
			);

			// A null field array from the plugin is mapped as empty.
			return new GetBuiltInUploadFieldsResult
			{
				Status = status,
				Fields = this._fieldMapper.ToGrpc(upload_fields ?? []),
			};
		}
		catch (Exception ex)
		{
			return ErrorInfo.FromException(ex);
		}
	}

	public Result<GetCustomUploadFieldsResult> GetCustomUploadFields(GetCustomUploadFieldsRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<GetCustomUploadFieldsResult>(
				request.Context,
				plugin =>
				{
					var parameters    = this._parameterMapper.FromGrpc(request.UploadParameters ?? []);
					var upload_fields = this._fieldMapper.FromGrpc(request.UploadFields ?? []);
					// Custom fields travel both ways: the request's fields go in, and the array
					// the plugin leaves in the ref argument is what gets returned.
					var custom_fields = this._fieldMapper.FromGrpc(request.CustomFields ?? []);

					int status = plugin.UploadInterface.GetCustomUploadFields(
						ref upload_fields,
						ref parameters,
						ref custom_fields
					);

					return new GetCustomUploadFieldsResult
					{
						Status            = status,
						CustomFields      = this._fieldMapper.ToGrpc(custom_fields ?? []),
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

	public Result<GetUploadFieldTypesResult> GetUploadFieldTypes(GetUploadFieldTypesRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<GetUploadFieldTypesResult>(
				request.Context,
				plugin =>
				{
					// The plugin fills types through the ref argument; the array is returned
					// without mapping.
					string[] types = [];

					int status = plugin.UploadInterface.GetUploadFieldTypes(ref types);

					return new GetUploadFieldTypesResult
					{
						Status     = status,
						FieldTypes = types,
					};
				}
			);
		}
		catch (Exception ex)
		{
			return ErrorInfo.FromException(ex);
		}
	}

	public Result<UploadDocumentResult> UploadDocument(UploadDocumentRequest request)
	{
		try
		{
			return this._pluginInvoker.Execute<UploadDocumentResult>(
				request.Context,
				plugin =>
				{
					var parameters    = this._parameterMapper.FromGrpc(request.UploadParameters ?? []);
					var upload_fields = this._fieldMapper.FromGrpc(request.UploadFields ?? []);
					// Supplied as the status provider for the upload; anything the plugin assigns
					// back to it is not read.
					PriraTor.Interfaces.IStatusProvider status_provider = new NullStatusProvider();

					bool ret = plugin.UploadInterface.UploadDocument(
						request.DocumentPath,
						request.IndexFilePath,
						ref upload_fields,
						ref parameters,
						ref status_provider
					);

					DocumentReference? document_reference = null;

					// A document reference is looked up only after a successful upload. Because
					// QueryOrNull can yield null, DocumentReference is null both on failure and
					// when no reference is found.
					if (ret)
					{
						document_reference = new DocumentReferenceQuery(plugin, this._logger)
							.QueryOrNull();
					}

					return new UploadDocumentResult
					{
						Success           = ret,
						DocumentReference = document_reference,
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
