/*
 * Wraps a module for the module list, copying its display name and keeping the module as
 * Configuration, which AddLink reads for the prefix, data field and description.
 */
using PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.ChooseRecordLinks {
  internal sealed class ModuleViewModel : ObservableObject {
    public string DisplayName { get; init; }
    public Module Configuration { get; init; }

    public static ModuleViewModel FromModule(Module module) {
      return new ModuleViewModel {
        DisplayName = module.DisplayName,
        Configuration = module
      };
    }
  }
}
