/*
 * Sends form notifications: a dispatch with an optional share link, a rejection, a reminder, a
 * review, an email verification carrying a URL, and a form access link to an email address. Every
 * method takes the form id.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Forms.Notifier;

public interface IFormsNotifier
{
    Task Dispatch(Guid formId, Guid? shareLinkId = null, CancellationToken cancellationToken = default);
    Task Rejected(Guid formId, CancellationToken cancellationToken);
    Task Remind(Guid formId, CancellationToken cancellationToken);
    Task Review(Guid formId, CancellationToken cancellationToken);

    Task Verify(Guid formId, string email, string verificationUrl,
        CancellationToken cancellationToken);

    Task SendFormAccessUrl(Guid formId, string formAccessUrl, string email, CancellationToken cancellationToken);
}
