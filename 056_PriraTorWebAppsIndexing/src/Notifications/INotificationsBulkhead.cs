namespace PriraTor.WebApps.Indexing.Notifications
{
    /// <summary>
    ///     Actively records notifications generated from interactive (user) request, such as create or routing items
    /// </summary>
    public interface INotificationsBulkhead
    {
        void Created(Guid created);

        /// <summary>
        /// comments is optional and defaults to null, so implementations must accept routing
        /// without comments.
        /// </summary>
        void Routed(Guid itemId, string byUserId, string comments = null);

        void Reactivated(Guid itemId, string byUserId);

        void Indexed(Guid itemId);

        void Split(Guid itemid);
    }
}
