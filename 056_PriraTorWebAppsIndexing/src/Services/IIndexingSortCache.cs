namespace PriraTor.WebApps.Indexing.Services
{
    public interface IIndexingSortCache
    {
        /// <summary>
        /// Sort order is kept per queue and per user.
        /// </summary>
        string GetSort(Guid queueId, string userId);

        void SetSort(Guid queueId, string userId, string sort);
    }
}
