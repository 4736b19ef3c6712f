/*
 * Holds the artefacts and attachments that are chosen, each under a string key with a true or
 * false flag, and whether the subject is chosen.
 */
namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

public class FileSelection
{
    public Dictionary<string,bool> Artefacts { get; set; }
    
    public Dictionary<string,bool> Attachments { get; set; }
    
    public bool Subject { get; set; }
}
