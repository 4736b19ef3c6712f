/*
 * Chains setting value transforms into one. Transform feeds the value through each transform in
 * the order given to the constructor, and each transform receives the previous one's result. With
 * no transforms, the value comes back unchanged.
 */
using PriraTor.WebApps.Connectors.Sdk;
using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors
{
    public class ConnectorSettingValueTransformCollection : IConnectorSettingValueTransform
    {
        private IReadOnlyList<IConnectorSettingValueTransform> _transforms;

        public ConnectorSettingValueTransformCollection(params IConnectorSettingValueTransform[] transforms)
        {
            _transforms = transforms;
        }

        public string Transform(ISetting definition, string value)
        {
            var acc = value;

            foreach(var transform in _transforms)
            {
                acc = transform.Transform(definition, acc);
            }

            return acc;
        }
    }
}
