/*
 * Selects how a setting key is formed: by setting id alone, or by connector id, category and
 * setting id.
 */
namespace PriraTor.Core.Integrations;

public enum ConnectorSettingKeyFormats
{
    SettingId,
    ConnectorIdAndCategoryAndSettingId
}
