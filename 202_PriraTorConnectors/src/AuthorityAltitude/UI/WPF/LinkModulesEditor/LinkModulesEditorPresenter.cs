/*
 * Drives the module configuration dialog: the constructor builds the view model from the given
 * modules and the search definitions listed by the repository, wires four commands and then
 * attaches the view. Copy serialises the selected rows to the clipboard as Unicode text; Paste
 * deserialises clipboard text and appends the modules, or shows every error in a message box. Ok
 * and Cancel set the dialog result, and Modules converts the current rows back into Module
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;
using PriraTor.Connectors.AuthorityAltitude.ModuleSearches;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.LinkModulesEditor;

internal class LinkModulesEditorPresenter: PresenterWindowBaseDeprecated<LinkModulesEditorViewModel>
{
  private readonly ILogger _logger;

  public LinkModulesEditorPresenter(ILogger logger, IEnumerable<Module> modules)
  {
    _logger = logger;

    ViewModel = new LinkModulesEditorViewModel
    {
      WindowTitle = "Configure Modules",
      SearchDefinitions = new ModuleSearchDefinitionsRepository()
        .List()
        .ToArray(),
      Modules = new ObservableCollection<ModuleViewModel>(modules.Select(ModuleViewModel.FromModule)),
      CopyCommand = new DelegateCommand(Copy),
      PasteCommand = new DelegateCommand(Paste),
      OkCommand = new DelegateCommand(Ok),
      CancelCommand = new DelegateCommand(Cancel),
    };
    AttachViewModelEvents();

    var view = new LinkModulesEditorView();
    AttachView(view);
  }

  /// <summary>
  /// Lazy projection: each enumeration builds fresh Module objects from the rows as they are at
  /// that moment, pasted rows included, and drops the Selected flag.
  /// </summary>
  public IEnumerable<Module> Modules => ViewModel.Modules.Select(module => module.ToModule());

  private void Copy()
  {
    try
    {
      _logger.LogInformation("Copying selected module settings clipboard");

      // Only rows with Selected true are copied; with none selected an empty collection is
      // serialised.
      IEnumerable<Module> modules = ViewModel.Modules
        .Where(module => module.Selected)
        .Select(module => module.ToModule());

      var module_serialiser = new ModuleCollectionSerialiser();
      string text = module_serialiser.Serialise(modules);
      Clipboard.SetText(text, TextDataFormat.UnicodeText);
    }
    catch (Exception e)
    {
      // Any failure, such as a busy clipboard or a serialiser error, is logged as a warning and
      // swallowed, so the command never throws into the UI.
      _logger.LogWarning(e, "{Message}", e.ToString());
    }
  }

  private void Paste()
  {
    try
    {
      // Non-text clipboard content is logged and ignored without a message to the user.
      if (!Clipboard.ContainsText(TextDataFormat.UnicodeText))
      {
        _logger.LogWarning("Unsupported clipboard data");
        return;
      }

      _logger.LogInformation("Getting module settings from clipboard");

      string text = Clipboard.GetText(TextDataFormat.UnicodeText);
      var module_serialiser = new ModuleCollectionSerialiser();
      ModuleCollectionSerialiser.DeserialiseResult result = module_serialiser.Deserialise(text);
      // On any error nothing is added, even if some modules were read; each error goes on its own
      // line in both the log and the message box.
      if (result.HasError)
      {
        var message = new StringBuilder();
        foreach (string error in result.Errors)
        {
          message.AppendLine(error);
        }

        _logger.LogWarning("Paste from clipboard failed:\n{ErrorMessages}", message);
        MessageBox.Show($"Paste from clipboard failed:\n{message}");
      }
      else
      {
        _logger.LogInformation("Paste from clipboard completed");

        foreach (Module module in result.Modules)
        {
          // Appended after the existing rows with no duplicate check, so pasting the same text
          // twice adds the modules twice.
          ViewModel.Modules.Add(ModuleViewModel.FromModule(module));
        }
      }
    }
    catch (Exception e)
    {
      _logger.LogWarning(e, "{Message}", e.ToString());
    }
  }

  private void Ok()
  {
    // Setting DialogResult closes a window shown with ShowDialog, and ShowDialog returns this
    // value.
    View.DialogResult = true;
  }

  private void Cancel()
  {
    View.DialogResult = false;
  }
}
