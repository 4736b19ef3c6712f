/*
 * One reference to a document held by an integration, with an internal value, a display name and
 * value for users, an optional barcode and a reference kind. Instances are immutable after
 * initialisation.
 */
namespace PriraTor.Core.Abstractions.Integrations
{
    public class IntegrationDocumentReference
    {
        /// <summary>
        /// Required, so each object initializer must set this along with Name, UserDisplayName and
        /// UserDisplayValue.
        /// </summary>
        public required string InternalValue
        {
            get;
            init;
        }

        public string? BarcodeValue
        {
            get;
            init;
        } = string.Empty;

        public required string Name
        {
            get;
            init;
        }

        public IntegrationDocumentReferenceTypes ReferenceType
        {
            get;
            init;
        } = IntegrationDocumentReferenceTypes.Custom;

        public required string UserDisplayName
        {
            get;
            init;
        }

        public required string UserDisplayValue
        {
            get;
            init;
        }

        /// <summary>
        /// Shallow copy; every member is a string or enum and init-only, so the copy shares no
        /// mutable state.
        /// </summary>
        public IntegrationDocumentReference Clone() => (IntegrationDocumentReference)MemberwiseClone();
    }
}
