/*
 * Two switches, where Original starts true and Preview starts false.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing;

public class SubjectConfiguration
{
    public bool Original { get; set; } = true;
    public bool Preview { get; set; } = false;
}
