/*
 * Immutable display row for one log event: severity label and level, message text, formatted event
 * time.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Logging.UI.Logger;

internal class LogMessageViewModel
{
	public required string SeverityText { get; init; }

	public required LogLevel Severity { get; init; }

	public required string Description { get; init; }

	public required string EventTime { get; init; }
}
