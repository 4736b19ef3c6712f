/*
 * Names the file details a column can show, including how long a file has been in the queue.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public enum FileInformationType
    {
        Name, 
        Created, 
        Size, 
        Modified, 
        InQueueSince
    }
}
