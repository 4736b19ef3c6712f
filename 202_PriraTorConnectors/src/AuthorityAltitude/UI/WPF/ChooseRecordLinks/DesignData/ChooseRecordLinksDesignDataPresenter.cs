/*
 * Feeds the record links dialog fixed sample modules and links, with a logger that discards output
 * and no module search. The sample references "IN1234" and "DD.21.0432" start with the "IN" and
 * "DD.21" prefixes, so both rows resolve to a module instead of showing "Unsure".
 */
using System.Collections.Generic;

using PriraTor.Connectors.AuthorityAltitude.Actions;
using PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;

using Microsoft.Extensions.Logging.Abstractions;

using Module = PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks.Module;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.ChooseRecordLinks.DesignData {
  internal class ChooseRecordLinksDesignDataPresenter : ChooseRecordLinksPresenter {

    public ChooseRecordLinksDesignDataPresenter() : base(NullLogger.Instance, CreateModules(), CreateRecordLinks(), null) {
    }

    private static IEnumerable<Module> CreateModules() {
      return [
        new() { PrefixCode = "AN", Description = "Animals" },
        new() { PrefixCode = "DD.21", Description = "Planning Applications" },
        new() { PrefixCode = "IN", Description = "Infringments" }
        ];
    }

    private static IEnumerable<RecordLink> CreateRecordLinks() {
      return [
        new("IN1234", "Infringment 1234 - Car Illegally Parked"),
        new("DD.21.0432", "Planning Application - 12 Example St")
        ];
    }
  }
}
