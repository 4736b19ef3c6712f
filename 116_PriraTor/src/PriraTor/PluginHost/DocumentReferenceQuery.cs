// Missing from the shipped part: reads the reference of the document a plug-in has just handled, through the
// plug-in's RecentDocumentProperty (property ids 1-4: display value, display name, document id, barcode).
using Microsoft.Extensions.Logging;
using System;
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;

namespace PriraTor.PluginHost;

internal sealed class DocumentReferenceQuery
{
	private const int USER_DISPLAY_VALUE = 1;
	private const int USER_DISPLAY_NAME = 2;
	private const int DOCUMENT_ID = 3;
	private const int BARCODE_VALUE = 4;

	private readonly Plugin _plugin;
	private readonly ILogger _logger;

	public DocumentReferenceQuery(Plugin plugin, ILogger logger)
	{
		_plugin = plugin;
		_logger = logger;
	}

	/// <summary>
	/// Null when the plug-in knows neither a display value nor a document id.
	/// </summary>
	public DocumentReference? QueryOrNull()
	{
		try
		{
			var display_value = Property(USER_DISPLAY_VALUE);
			var document_id = Property(DOCUMENT_ID);
			if (display_value is null && document_id is null)
			{
				return null;
			}

			return new DocumentReference
			{
				UserDisplayValue = display_value ?? document_id!,
				UserDisplayName = Property(USER_DISPLAY_NAME)!,
				DocumentId = document_id!,
				BarcodeValue = Property(BARCODE_VALUE)!,
			};
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
			return null;
		}
	}

	private string? Property(int property_id)
	{
		var value = string.Empty;
		return _plugin.ConnectionInterface!.RecentDocumentProperty(property_id, ref value) == 1 ? value : null;
	}
}
