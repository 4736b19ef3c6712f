/*
 * Holds one condition for an index file: an action type, a comparison type and two text values,
 * each text defaulting to empty.
 */
namespace PriraTor.Configuration.Models
{
    public sealed class KfiIndexFileConditionConfiguration : IDeepCloneable<KfiIndexFileConditionConfiguration>
    {
        /// <summary>
        /// A field copy is a full copy here, since the class holds only enums and immutable
        /// strings.
        /// </summary>
        public KfiIndexFileConditionConfiguration DeepClone()
        {
            return ( KfiIndexFileConditionConfiguration ) MemberwiseClone();
        }

        public KfiIndexFileConditionActionTypes ActionType { get; set; }
        public KfiIndexFileConditionComparisonTypes ComparisonType { get; set; }
        public string ComparisonValue { get; set; } = string.Empty;
        public string InputValue { get; set; } = string.Empty;
    }
}
