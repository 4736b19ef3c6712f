/*
 * Wraps a bundle artefact as an IItemFile so it can be listed and opened alongside attachments and
 * subjects. Id and Name are read from the artefact's Info on every access, and Open hands back the
 * artefact's own stream. The Type label is derived from the artefact's type string.
 */
using System;
using System.IO;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Web.Areas.Apps.Indexing.Converters.Main.Indexing;

internal class ArtefactFile : IItemFile
{
    public IArtefact Artefact { get; }

    public ArtefactFile(IArtefact artefact)
    {
        Artefact = artefact;
    }

    /// <summary>
    /// Recomputed on each read, so changes to Info.Type show up immediately.
    /// </summary>
    public string Type => artefact();
    /// <summary>
    /// Guid.Parse throws a FormatException if Info.Id is not a valid GUID string.
    /// </summary>
    public Guid   Id   => Guid.Parse(Artefact.Info.Id);

    public string Name => Artefact.Info.Name;

    public Stream Open()
    {
        return Artefact.Open();
    }

    public Guid? Parent { get; set; }

    /// <summary>
    /// Preview artefacts become "preview", thumbnail artefacts get a null Type, and any other type
    /// string, unrecognised ones included, falls back to "artefact".
    /// </summary>
    private string artefact()
    {
        switch (Artefact.Info.Type)
        {
            case "http://norvetra.prirator.com.au/bundle/artefacts/type/preview":
                return "preview";
            case "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail":
                return null;
            default:
                return "artefact";
        }
    }
}
