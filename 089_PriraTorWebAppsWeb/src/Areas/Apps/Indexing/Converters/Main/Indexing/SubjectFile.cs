/*
 * Adapts a subject file to IItemFile, using an Id supplied by the caller rather than one read from
 * the file.
 */
using System;
using System.IO;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Web.Areas.Apps.Indexing.Converters.Main.Indexing;

internal class SubjectFile : IItemFile
{
    private readonly ISubjectFile _fileSubject;

    /// <summary>
    /// The Id is fixed at construction, so the same subject can be given different ids by different
    /// callers.
    /// </summary>
    public SubjectFile(ISubjectFile fileSubject, Guid id)

    {
        _fileSubject = fileSubject;
        Id           = id;
    }

    public string Type => "subject";
    public Guid   Id { get; }

    public string Name => _fileSubject.Name;

    /// <summary>
    /// Always null and read-only, unlike the settable Parent on artefact and attachment files.
    /// </summary>
    public Guid? Parent => null;

    public Stream Open()
    {
        return _fileSubject.Open();
    }
}
