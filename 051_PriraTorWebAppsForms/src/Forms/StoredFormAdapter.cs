/*
 * Presents a stored form as an IBundle. The constructor takes three inputs: the submission-query
 * form supplies the page id, contact and token; the stored form model supplies ids, timestamps,
 * metadata and attachments; and the storage repository supplies attachment bytes. Attachments are
 * wrapped lazily, and an attachment's data is downloaded into memory only when Open is called on
 * it.
 */
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Forms.Submissions.Queries;
using PriraTor.WebApps.Metadata;
using Model = PriraTor.WebApps.Forms.Forms;

namespace PriraTor.WebApps.Forms.Forms;

public class StoredFormAdapter : IBundle
{
    /// <summary>
    /// form and formData must not be null. formData.Metadata is read at once, while form is read
    /// only when the Info members are accessed.
    /// </summary>
    public StoredFormAdapter(Submissions.Queries.IForm form, Model.IForm formData, IFormStorageRepository formStorage)
    {
        Attachments = new StoredFormAdapterAttachments(formData, formStorage);
        Artefacts = new StoredFormAdapterArtefacts();
        Info = new StoredFormAdapterInfo(form, formData);
        // Metadata starts as CloneDeep of the stored metadata rather than as that same collection,
        // and its setter lets it be replaced.
        Metadata = formData.Metadata.CloneDeep();
    }

    public IAttachmentCollection Attachments { get; }
    public IArtefactCollection Artefacts { get; }
    public IMetadataCollection Metadata { get; set; }
    public IBundleInfo Info { get; }
    public IHistory History { get; }
    public ISubjectFile Subject { get; }
}

/// <summary>
/// Bundle info is computed on every read from the two form objects; nothing is cached, so the
/// values follow the underlying objects.
/// </summary>
public class StoredFormAdapterInfo : IBundleInfo
{
    private readonly Submissions.Queries.IForm _form;
    private readonly Model.IForm _formData;

    public StoredFormAdapterInfo(Submissions.Queries.IForm form, Model.IForm formData)
    {
        _form = form;
        _formData = formData;
    }

    /// <summary>
    /// Instant.FromDateTimeOffset keeps the absolute moment, so a Modified of 10:00 at +02:00
    /// becomes the instant 08:00 UTC.
    /// </summary>
    public NodaTime.Instant LastWrite => NodaTime.Instant.FromDateTimeOffset(_formData.Modified);

    public NodaTime.Instant Created => NodaTime.Instant.FromDateTimeOffset(_formData.Created);

    /// <summary>
    /// The id is the stored form's id as text; the HTML PDF strategy parses a bundle id back with
    /// Guid.Parse.
    /// </summary>
    public string Id => _formData.Id.ToString();

    public string CreatedBy
    {
        // Identifies the creator by the form's page id, e.g. "PriraTor.WebApps.App.Form[p1]".
        get => $"PriraTor.WebApps.App.Form[{_form.PageId}]";
        set => throw new NotImplementedException();
    }

    public string CreatedByUser
    {
        // The user id wins over the email: a UserId of u1 gives u1 whatever the email is, a null
        // UserId gives the email, and both null gives null.
        get => _form.Contact.UserId ?? _form.Contact.Email;
        set => throw new NotSupportedException();
    }

    /// <summary>
    /// The adapter never sets this, so it reads null until a caller assigns it.
    /// </summary>
    public string BundleVersion { get; set; }

    public string Token
    {
        get => _form.Token;
        set => throw new NotSupportedException();
    }
}

public class StoredFormAdapterArtefacts : IArtefactCollection
{
    public IEnumerator<IArtefact> GetEnumerator()
    {
        throw new NotImplementedException();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Count has no initializer or setter, so it always reads 0.
    /// </summary>
    public int Count { get; }

    public IArtefact Create(string filename)
    {
        throw new NotImplementedException();
    }

    public IArtefact Create(IArtefactInfo info)
    {
        throw new NotImplementedException();
    }

    public bool Remove(IArtefact artefact)
    {
        throw new NotImplementedException();
    }

    public IArtefact this[string id] => throw new NotImplementedException();
}

/// <summary>
/// Attachment collection built from the stored form's attachment list; each item is wrapped with
/// the storage repository and the form so that it can fetch its own bytes.
/// </summary>
internal class StoredFormAdapterAttachments(Model.IForm formData, IFormStorageRepository formStorage) : IAttachmentCollection
{
    /// <summary>
    /// Select is deferred, so each enumeration or Count call re-reads formData.Attachments and
    /// builds fresh wrappers. With three attachments, a Count followed by a foreach creates six
    /// wrapper objects.
    /// </summary>
    private readonly IEnumerable<StoredFormAdapterAttachment> _attachments = formData.Attachments.Select(a => new StoredFormAdapterAttachment(formStorage, a, formData));

    public IEnumerator<IAttachment> GetEnumerator()
    {
        return _attachments.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Counting walks the whole projection, an O(n) pass rather than a stored size.
    /// </summary>
    public int Count => _attachments.Count();

    public IAttachment Create(string filename, Guid? id = null)
    {
        throw new NotImplementedException();
    }

    public bool Remove(IAttachment attachment)
    {
        throw new NotImplementedException();
    }

    public IAttachment this[string id] => throw new NotImplementedException();
}

/// <summary>
/// A single stored attachment whose metadata comes from the attachment record and whose bytes come
/// from the storage repository when they are asked for.
/// </summary>
internal class StoredFormAdapterAttachment(IFormStorageRepository formStorage, IFormAttachment formAttachment, Model.IForm form) : IAttachment
{
    private readonly IFormStorageRepository _formStorage = formStorage;

    public IAttachmentInfo Info { get; } = new StoredFormAdapterAttachmentInfo(formAttachment);

    /// <summary>
    /// Downloads the whole attachment into a new MemoryStream and blocks the calling thread until
    /// GetAttachmentData finishes. The caller owns the returned stream and should dispose it.
    /// </summary>
    public Stream Open()
    {
        var ms = new MemoryStream();
        // The storage is addressed by the form id, the attachment id and the form's page id.
        _formStorage.GetAttachmentData(form.Id, formAttachment.Id, ms, form.PageId).ConfigureAwait(false).GetAwaiter().GetResult();
        // Writing leaves the position at the end of the stream; without the rewind, a reader would
        // see zero bytes.
        ms.Position = 0;

        return ms;
    }

    public Task OverwriteFrom(Stream stream)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Reads straight through to the attachment record; Id is the record's id as text and Length is
    /// its stored size.
    /// </summary>
    private class StoredFormAdapterAttachmentInfo(IFormAttachment attachment) : IAttachmentInfo
    {
        public string Name
        {
            get => attachment.Name;
            set => throw new NotSupportedException();
        }

        public string Id => attachment.Id.ToString();
        public long Length => attachment.Length;
    }
}
