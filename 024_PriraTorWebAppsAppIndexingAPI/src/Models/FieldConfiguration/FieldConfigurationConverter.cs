/*
 * Maps the discriminator strings "unknown" and "custom" to their field configuration classes,
 * registering both in the constructor.
 */
using PriraTor.WebApps.Seedwork.API.Serialisation;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration {
    public class FieldConfigurationConverter : DiscriminatorConverter<FieldConfigurationBase> {
        public FieldConfigurationConverter() : base(null) {
            AddMap<UnknownFieldConfiguration>("unknown");
            AddMap<Custom.CustomFieldConfiguration>("custom");
        }
    }
}
