/*
 * Chooses the error reporter for each upload: an email reporter when EmailErrorReport is set,
 * otherwise a NullErrorReporter. Callers can therefore call Execute without checking the flag.
 */
using Microsoft.Extensions.Logging;

using PriraTor.Uploads.Reporting;
using PriraTor.Core.Common.Notifications;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Uploads.Reporting;


/// <summary>
/// Creates email error reporter instances.
/// </summary>
public class EmailErrorReporterFactory : IErrorReporterFactory
{
    private readonly ApplicationConfiguration _settingsFile;
    private readonly IEventNotifier _eventNotifier;
    private readonly ILogger _logger;


    public EmailErrorReporterFactory(ApplicationConfiguration settings_file, IEventNotifier event_notifier, ILogger logger)
    {
        _settingsFile = settings_file;
        _eventNotifier = event_notifier;
        _logger = logger;
    }


    public IErrorReporter Create(UploadConfiguration upload)
    {
        // Each call with the flag set builds a new reporter bound to that upload and to the shared
        // configuration, notifier and logger.
        if (upload.EmailErrorReport)
        {
            return new EmailErrorReporter(_settingsFile, upload, _eventNotifier, _logger);
        }

        return new NullErrorReporter();
    }
}
