/*
 * Implements a setting value transform that returns each value unchanged and ignores the
 * definition; the private constructor makes Instance the only object.
 */
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.WebApps.Connectors
{
    public class NullConnectorSettingValueTransform : IConnectorSettingValueTransform
    {
        public static readonly NullConnectorSettingValueTransform Instance = new NullConnectorSettingValueTransform();

        private NullConnectorSettingValueTransform()
        {
        }

        public string? Transform(ISetting definition, string? value)
        {
            return value;
        }
    }
}
