namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    /// <summary>
    /// Short listing of a payment provider instance. Only enabled instances should take part in
    /// transactions.
    /// </summary>
    public class InstanceSummaryModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether the connector is enabled and should be used in transactions
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Connector Plugin Id
        /// </summary>
        public string ProviderId { get; set; }

        public string Description { get; set; }
    }
}
