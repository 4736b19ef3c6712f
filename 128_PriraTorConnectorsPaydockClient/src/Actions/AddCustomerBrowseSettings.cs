/*
 * Holds the field settings after LoadSettings has replaced placeholders and validated them; blank
 * optional values are stored as null, and the expiry is kept whole and also split into month and
 * year.
 */
namespace PriraTor.Connectors.Paydock.Client.Actions
{
    internal record AddCustomerBrowseSettings
    {
        public string FirstName { get; init; }

        public string LastName { get; init; }

        public string GatewayId { get; init; }

        public string CardName { get; init; }

        public string CardNumber { get; init; }

        public string CardCCV { get; init; }

        public string ExpiryDate { get; init; }

        public string ExpiryDateMonth { get; init; }

        public string ExpiryDateYear { get; init; }

        public string EmailAddress { get; init; }

        public string ContactNumber { get; init; }

        public string Reference { get; init; }
    }
}
