/*
 * Creates a logger provider for one page, form and form output.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Infrastructure;

public interface IFormOutputLoggerFactory
{
    ILoggerProvider ForOutput(string pageId, Guid formId, Guid formOutputId);
}
