/*
 * Presents an SDK ITargetField as an IReadOnlyCustomField. Each property read forwards to the
 * wrapped field, so later changes to that field show through, and nothing is copied.
 */
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    internal class ReadOnlyCustomFieldAdapter : IReadOnlyCustomField
    {
        private readonly ITargetField _targetField;

        public ReadOnlyCustomFieldAdapter(ITargetField target_field)
        {
            _targetField = target_field;
        }

        public string Name => _targetField.Name;
        public string Value => _targetField.Value;
        public string SelectedType => _targetField.SelectedType;
    }
}
