/*
 * Exposes a target field through the read-only custom field interface, forwarding Name, Value and
 * SelectedType to the wrapped field on each access instead of keeping its own values.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Service.Actions;

internal class ReadOnlyCustomFieldAdapter : IReadOnlyCustomField
{
    private readonly ITargetField _targetField;

    public ReadOnlyCustomFieldAdapter(ITargetField target_field) => _targetField = target_field;

    public string Name => _targetField.Name;

    public string Value => _targetField.Value;

    public string SelectedType => _targetField.SelectedType;
}
