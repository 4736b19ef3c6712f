using System;
using System.Threading.Tasks;
using MimeKit;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Audit;

namespace PriraTor.WebApps.Util.Smtp.Logging
{
    /// <summary>
    /// Records each e-mail the web app sends, or fails to send, with the server's answer.
    /// </summary>
    public interface ISmtpLoggingService
    {
        Task AddEmailLogRecord(MimeMessage message, string response, bool success, string source = null, string sourceId = null);
    }

    /// <summary>
    /// Writes the e-mail log into the storage context's EmailLogs table (kept for the administrator's
    /// e-mail log page and cleaned up by the storage cleanup job).
    /// </summary>
    public class SmtpLoggingService : ISmtpLoggingService
    {
        private readonly StorageContext _storageContext;

        public SmtpLoggingService(StorageContext storageContext)
        {
            _storageContext = storageContext;
        }

        public async Task AddEmailLogRecord(MimeMessage message, string response, bool success, string source = null, string sourceId = null)
        {
            await _storageContext.EmailLogs.AddAsync(new EmailLogDto
            {
                Success = success,
                Source = source,
                SourceId = sourceId,
                To = message.To?.ToString(),
                CC = message.Cc?.ToString(),
                From = message.From?.ToString(),
                Subject = message.Subject,
                Response = response,
                Created = DateTimeOffset.Now
            });
            await _storageContext.SaveChangesAsync();
        }
    }
}
