/*
 * States of an item; ItemService tests only for Enqueued.
 */
namespace WelroMex.API.Pages.Indexing.Models
{
    public enum ItemStatus
    {
        Enqueued,
        Dequeued,
        Indexed
    }
}
