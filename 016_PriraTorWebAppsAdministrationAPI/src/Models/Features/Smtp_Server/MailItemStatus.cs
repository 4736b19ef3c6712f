/*
 * States a mail item on the SMTP server can be in, from Pending through Hold or Faulted to
 * Processed or Removed.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server;
public enum MailItemStatus
{
    Pending,
    Hold,
    Faulted,
    Processed,
    Removed
}
