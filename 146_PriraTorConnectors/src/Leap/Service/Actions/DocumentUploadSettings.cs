/*
 * Carries the single upload option, whether missing folders get created; being required and
 * init-only, it must be set when built.
 */
namespace PriraTor.Connectors.Leap.Service.Actions;

using PriraTor.Connectors.Sdk.Core.ComponentModels;
using PriraTor.Connectors.Sdk.Core.Settings;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.SettingBuilders;


internal record DocumentUploadSettings
{
    public required bool CreateMissingFolders { get; init; }
}
