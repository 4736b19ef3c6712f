/*
 * Pairs a note's content with a sticky flag, which is true unless the caller passes false; both
 * stay settable after construction.
 */
namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class NoteCreator
{
    public NoteCreator(Domain.Item.NoteContent note, bool isSticky = true)
    {
        Content = note;
        IsSticky = isSticky;
    }
    public Domain.Item.NoteContent Content { get; set; }
    public bool IsSticky { get; set; }
}
