/*
 * Describes a configured payment provider instance: its provider id, enabled and deleted flags, an
 * optional OAuth provider link and its settings.
 */
using System;

namespace PriraTor.WebApps.Administration.Payments
{
    public class PaymentProviderInstance
    {

        public Guid Id { get; set; }

        public string ProviderId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; }

        public ProviderSetting[] Settings { get; set; }

        public bool Deleted { get; set; }
        
        public Guid? OAuthProviderId { get; set; }
    }

    /// <summary>
    /// Each setting has an id, a single Value and an array of Values, plus the Secret and Encoded
    /// flags stored alongside them.
    /// </summary>
    public class ProviderSetting
    {
        public string Id { get; set; }

        public string Value { get; set; }

        public string[] Values { get; set; }
        
        public bool Secret { get; set; }
 
        /// <summary>
        /// Whether the storage value has been encoded.
        /// </summary>
        public bool Encoded { get; set; }

    }

}
