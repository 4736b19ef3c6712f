namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms.Artefacts;

/// <summary>
/// A file generated from a submitted form (the model of the stored ArtefactConfiguration): its id
/// and name; the subclass and its TypeId say which generator makes it.
/// </summary>
public abstract class GeneratedArtefact : Generated
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string? Name { get; set; }
}
