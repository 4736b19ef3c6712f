/*
 * Exposes a bundle's info as a named filter object with id, created, createdByUser and createdBy
 * members.
 */
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Util.Filter.Data
{
    public class SubmissionInfoMember : FilterObjectData
    {
        public SubmissionInfoMember(string name, IBundle bundle) : base(name)
        {
            AddForBundle(bundle.Info);
        }

        private void AddForBundle(IBundleInfo bundleInfo)
        {
            // Null strings become empty strings, so each member renders as text. The created
            // member is skipped entirely when the instant is Instant.MinValue.
            Add(new FilterPrimitive<string>("id", bundleInfo.Id ?? string.Empty));
            // Cannot compare instant as type that inherits from object.
            if (bundleInfo.Created != NodaTime.Instant.MinValue)
            {
                // "HH" is a 24-hour clock, so 01:00 and 13:00 render distinctly.
                Add(new FilterPrimitive<string>("created", bundleInfo.Created.ToDateTimeOffset().ToString("yyyy-MM-dd HH-mm-ss") ?? string.Empty));            
            }
            Add(new FilterPrimitive<string>("createdByUser", bundleInfo.CreatedByUser ?? string.Empty));
            Add(new FilterPrimitive<string>("createdBy", bundleInfo.CreatedBy ?? string.Empty));
        }
    }
}
