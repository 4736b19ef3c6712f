/*
 * Stores form instances and their attachment data, addressed by form id and page id.
 * RunPaymentCommandHandler reads a form with GetForm, writes changed metadata with UpdateForm and
 * then calls Commit. GetAttachmentData writes into a stream supplied by the caller, while
 * CreateAttachment and AddAttachment read from one. AddAttachment takes its attachment id from the
 * caller, and CreateAttachment returns an id.
 */
using System.IO;

namespace PriraTor.WebApps.Forms.Forms;

public interface IFormStorageRepository
{
    Task<IForm> GetForm(Guid formId, string pageId, CancellationToken cancellationToken = default);

    Task UpdateForm(IForm form, CancellationToken cancellationToken = default);

    Task<IForm> CreateForm(Guid formId, string pageId, CancellationToken cancellationToken = default);

    Task DeleteForm(Guid formId, string pageId, CancellationToken cancellationToken = default);

    Task GetAttachmentData(Guid formId, Guid attachmentId, Stream target, string pageId, CancellationToken cancellationToken = default);

    Task DeleteAttachment(Guid formId, Guid attachmentId, string pageId, CancellationToken cancellationToken = default);

    Task<Guid> CreateAttachment(Guid formId, string name, Stream source, string pageId, CancellationToken cancellationToken = default);
    
    Task<Guid> AddAttachment(Guid attachmentId, Guid formId, string name, Stream source, string pageId, CancellationToken cancellationToken = default);

    Task Commit();

    Task Rollback();
}
