using PriraTor.Kfis.Output;
using PriraTor.Placeholders;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Placeholders;

/// <summary>
/// Provides access to an <see cref="OutputDocumentPlaceholderHandler"/> instance.
/// </summary>
[UsedImplicitly]
public class OutputDocumentPlaceholderHandlerFactory : IOutputDocumentPlaceholderHandlerFactory
{
	/// <summary>
	/// Every handler this factory creates shares this one logger.
	/// </summary>
	private readonly ILogger _logger;

	/// <summary>
	/// Initializes a new instance of the <see cref="OutputDocumentPlaceholderHandlerFactory"/> class.
	/// </summary>
	public OutputDocumentPlaceholderHandlerFactory(ILogger logger)
	{
		_logger = logger;
	}

	/// <summary>
	/// Builds a new handler for each output document, so paths never carry over between documents.
	/// </summary>
	public IPlaceholderHandler Create(string document_target_path, string target_root_folder)
	{
		return new OutputDocumentPlaceholderHandler(document_target_path, target_root_folder, _logger);
	}
}
