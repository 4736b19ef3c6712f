/*
 * Flags that choose which parts of a file's details to include; a new instance includes all four.
 */
namespace PriraTor.WebApps.FileManagement;

public class FileDetailInclusions
{
    public bool History;
    public bool Metadata;
    public bool Attachments;
    public bool Artefacts;

    public FileDetailInclusions()
    {
        Artefacts = true;
        Attachments = true;
        History = true;
        Metadata = true;
    }

    public static FileDetailInclusions All = new FileDetailInclusions();
    /// <summary>
    /// Preset with every flag cleared, made by overriding the constructor's all-true defaults.
    /// </summary>
    public static FileDetailInclusions None = new FileDetailInclusions
    {
        Metadata = false,
        Artefacts = false,
        Attachments = false,
        History = false
    };
}
