/*
 * Decides whether a configured field offers a browse action by checking sources in a fixed order
 * and returning on the first match. When the field's configuration supports an integration browse,
 * the integration's browse types alone decide the answer, and none of the later checks run. Any
 * exception is logged and yields false.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis;

public class FieldSupportsBrowsingQuery : IFieldSupportsBrowsingQuery
{
	private readonly KfiContext _kfiContext;
	private readonly KfiFieldConfiguration _field;
	private readonly PlaceholderReplacer _placeholderReplacer;
	private readonly AppContext _appContext;
	private readonly ILogger _logger;

	public FieldSupportsBrowsingQuery(
		KfiContext kfi_context,
		KfiFieldConfiguration field,
		PlaceholderReplacer placeholder_replacer,
		AppContext app_context,
		ILogger logger)
	{
		_kfiContext = kfi_context;
		_field = field;
		_placeholderReplacer = placeholder_replacer;
		_appContext = app_context;
		_logger = logger;
	}

	public bool Execute()
	{
		try
		{
			// check integration
			if (FieldProcessing.FieldSupportsIntegrationBrowse(_kfiContext.KfiConfiguration, _field))
			{
				// The integration can report several browse types as flags. Only the BrowseDialog
				// bit counts here, so other flags on their own give false.
				var fieldBrowseTypes = FieldProcessing.GetFieldIntegrationBrowseTypes(_kfiContext, _field, _placeholderReplacer, _appContext, _logger);

				return fieldBrowseTypes.HasFlag(FieldBrowseTypes.BrowseDialog);
			}

			// check browse dialog
			if (_field.UseBrowseDialogDirectoryName)
			{
				return true;
			}

			// check explorer folder
			if (_field.BrowseExplorerFolder)
			{
				return true;
			}

			// check word list
			if (_field.RecognitionType == RecognitionTypes.Discovery && _field.BrowseOcrWordList)
			{
				return true;
			}

			// check odbc lookup
			if (_field.EnableOdbcLookup)
			{
				// With ODBC lookup on, browsing counts only when the list is rebuilt on every
				// query, or when it is rebuilt only for removable items and a non-blank fallback
				// search exists.
				if (_field.RebuildOdbcLookupList == OdbcLookupTypes.EveryQuery
					|| (_field.RebuildOdbcLookupList == OdbcLookupTypes.OnlyWhenItemCanBeRemoved && !string.IsNullOrWhiteSpace(_field.OdbcFallbackSearch)))
				{
					return true;
				}
			}

			// check zone image editing in secondary viewer
			if (_field.UseZoneAsImage && _field.EditZoneImageInSecondaryViewer)
			{
				return true;
			}

			return false;
		}
		catch (System.Exception ex)
		{
			_logger.LogError("{ex}", ex);
			return false;
		}
	}
}
