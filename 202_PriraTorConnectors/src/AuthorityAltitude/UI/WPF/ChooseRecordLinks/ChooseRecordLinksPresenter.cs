/*
 * Drives a dialog where the user reviews, adds and removes record links. The constructor turns
 * modules into sorted view models and existing links into row view models, then wires the
 * commands, view-model events and view. Adding a link passes the selected module to the module
 * search and builds the reference and description from the chosen item. Reading RecordLinks
 * converts the current rows back into RecordLink objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;
using PriraTor.UI.Wpf.Framework;

using Microsoft.Extensions.Logging;

using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.ChooseRecordLinks {
  internal class ChooseRecordLinksPresenter : PresenterWindowBaseDeprecated<ChooseRecordLinksViewModel> {
    private readonly ILogger _logger;
    private readonly IEnumerable<Module> _modules;
    private readonly ModuleSearch _moduleSearch;

    public ChooseRecordLinksPresenter(ILogger logger, IEnumerable<Module> modules, IEnumerable<RecordLink> existing_links, ModuleSearch module_search) {
      _logger = logger;
      _modules = modules;
      _moduleSearch = module_search;

      // The modules are sorted by display name and the first one becomes the selection. With no
      // modules, SelectedModule is null and AddLink does nothing.
      var modules_view_model = _modules.Select(ModuleViewModel.FromModule).OrderBy(x=>x.DisplayName).ToArray();
      var existing_link_view_models = existing_links.Select(CreateExistingLinkViewModel).ToArray();

      ViewModel = new ChooseRecordLinksViewModel {
        WindowTitle = "Choose Authority Record Links",
        Modules = modules_view_model,
        SelectedModule = modules_view_model.FirstOrDefault(),
        RecordLinks = new(existing_link_view_models),
        AddLinkCommand = new DelegateCommand(AddLink),
        OkCommand = new DelegateCommand(Ok),
        CancelCommand = new DelegateCommand(Cancel)
      };

      AttachViewModelEvents();
      var view = new ChooseRecordLinksView();
      AttachView(view);
    }

    public IEnumerable<RecordLink> RecordLinks => ViewModel.RecordLinks.Select(ConvertToRecordLink);

    private void AddLink() {
      var module = ViewModel.SelectedModule?.Configuration;
      if(module == null) {
        return;
      }

      var module_item = _moduleSearch.ShowSearch(module);
      if(module_item == null) {
        return;
      }

      var property_query = new JObjectPropertyQuery(_logger, module_item);
      // The reference is the prefix code followed by the item's DataField value; for example,
      // prefix "IN" and value "1234" give "IN1234".
      var id = module.PrefixCode + property_query.GetValue(module.DataField);
      // Each [name] token in the module description is replaced by that property of the item, so
      // "Infringement [Number]" with Number 1234 becomes "Infringement 1234".
      var description = Regex.Replace(module.Description, @"\[(.+?)\]", (match)=> property_query.GetValue(match.Groups[1].Value));
      var record_link = new RecordLink(id, description);
      var view_model = CreateLinkViewModel(record_link, module);
      ViewModel.RecordLinks.Add(view_model);
    }

    private RecordLinkViewModel CreateExistingLinkViewModel(RecordLink record_link) {
      // Prefixes are tried longest first, so "DD.21.0432" matches "DD.21" ahead of a shorter "DD".
      // Matching ignores case, and when nothing matches the module is null.
      var module = _modules.OrderByDescending(module => module.PrefixCode.Length).FirstOrDefault(module => record_link.Id.StartsWith(module.PrefixCode, StringComparison.InvariantCultureIgnoreCase));
      return CreateLinkViewModel(record_link, module);
    }

    private RecordLinkViewModel CreateLinkViewModel(RecordLink record_link, Module? module = null) {
      // A link with no matched module shows "Unsure" as its module name.
      var view_model = new RecordLinkViewModel {
        Module = module?.DisplayName ?? "Unsure",
        Description = record_link.Description,
        Reference = record_link.Id,
      };

      view_model.UnlinkCommand = new DelegateCommand(()=>Remove(view_model));
      return view_model;
    }

    private static RecordLink ConvertToRecordLink(RecordLinkViewModel view_model) {
      return new RecordLink(view_model.Reference, view_model.Description);
    }

    private void Remove(RecordLinkViewModel record) {
      ViewModel.RecordLinks.Remove(record);
    }

    public void Ok() {
      View.DialogResult = true;
    }

    public void Cancel() {
      View.DialogResult = false;
    }
  }
}
