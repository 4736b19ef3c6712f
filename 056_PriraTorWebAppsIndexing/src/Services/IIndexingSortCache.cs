namespace PriraTor.WebApps.Indexing.Services
{
    public interface IIndexingSortCache
    {
        /// <summary>
        /// Sort order is kept per queue and per user.
        /// </summary>
        string GetSort(Guid queueId, string userId);

        void SetSort(Guid queueId, string userId, string sort);

        /// <summary>
        /// Written for the build: the indexing API's next-item navigation (024) reads the stored sort by the queue
        /// id's text, as the item column it orders by: the list's sort keys ("-size", "name", "timestamp", ...) give
        /// their column ("Size", "Name", "Added", ...), any other key is a metadata field's ("Fields." and the key);
        /// the direction prefix is dropped (the navigation's own direction orders). Null where nothing is stored.
        /// </summary>
        string Get(string queueId, string userId)
        {
            if (!Guid.TryParse(queueId, out var id))
            {
                return null;
            }

            var key = GetSort(id, userId)?.TrimStart('-', '+');
            return key switch
            {
                null or "" => null,
                "timestamp" => "Added",
                "size" => "Size",
                "name" => "Name",
                "modified" => "Modified",
                "inQueueSince" => "InQueueSince",
                _ => "Fields." + key
            };
        }
    }
}
