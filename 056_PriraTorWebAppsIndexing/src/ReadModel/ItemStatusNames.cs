using PriraTor.WebApps.Indexing.ReadModel.Enums;

namespace PriraTor.WebApps.Indexing.ReadModel
{
    /// <summary>
    /// The pre-processing listener's name for the read model's item status (Enums.Status); its
    /// default is Enqueued, the state the listener waits for.
    /// </summary>
    public readonly struct ItemStatus
    {
        private readonly Status _value;

        public ItemStatus(Status value) => _value = value;

        /// <summary>
        /// An item still waiting in its queue (089's thumbnail job), as the read model's status, so a query
        /// compares it as the column's own value.
        /// </summary>
        public static Status Active => Status.Active;

        /// <summary>
        /// An item done with: indexed (the indexing API closes a queue only when all its items are).
        /// </summary>
        public static Status Complete => Status.Indexed;

        public static implicit operator Status(ItemStatus status) => status._value;
        public static implicit operator ItemStatus(Status status) => new ItemStatus(status);
        public static bool operator ==(Status left, ItemStatus right) => left == right._value;
        public static bool operator !=(Status left, ItemStatus right) => left != right._value;
        public override bool Equals(object obj) => obj is ItemStatus other && other._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }
}

namespace PriraTor.WebApps.Indexing.ReadModel.Dtos
{
    /// <summary>The post-action listener's names for an item's read-model status.</summary>
    internal static class ItemDtoStatus
    {
        /// <summary>Back in its queue, waiting.</summary>
        public const Status Pending = Status.Enqueued;
    }
}
