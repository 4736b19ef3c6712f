/*
 * Runs a dialog for editing bulk import settings. It copies a settings object into a view model,
 * lets the user edit the query, search variables, update fields and page size, apply a template,
 * and preview matching records page by page. The settings object is written back only by Ok;
 * Cancel and closing leave it as it was. Every async command goes through RunAsyncTask, so IsBusy
 * disables all commands while a search or page fetch is running. A preview search saves the query
 * it built and the page size, so page navigation keeps using them even if the user edits the
 * fields afterwards.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Import;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.QuabeVex.ContentManager.UI.Wpf.ViewModels;
using PriraTor.Connectors.QuabeVex.ContentManager.UI.Wpf.Views;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.UI.Wpf.Framework;
using HP.HPTRIM.ServiceModel;
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BulkImportEditorViewModel = PriraTor.Connectors.QuabeVex.ContentManager.UI.Wpf.ViewModels.BulkImportEditorViewModel;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.UI.Wpf.Presenters
{
	internal class BulkImportEditorPresenter : PresenterWindowBaseDeprecated<BulkImportEditorViewModel>
	{
		/// <summary>
		/// Supplies services, the logger and placeholder replacement for the template chooser and
		/// the preview search.
		/// </summary>
		private readonly PriraTor.Connectors.Sdk.Client.IContext _context;
		private readonly PriraTor.Connectors.QuabeVex.ContentManager.Library.TrimClient _client;

		/// <summary>
		/// Read once by the constructor and overwritten only by Ok.
		/// </summary>
		private readonly BulkImportSettings _bulkImportSettings;

		/// <summary>
		/// Rejects null for each of the three arguments before anything else runs.
		/// </summary>
		internal BulkImportEditorPresenter(PriraTor.Connectors.Sdk.Client.IContext context, PriraTor.Connectors.QuabeVex.ContentManager.Library.TrimClient client, BulkImportSettings bulk_import_settings)
		{
			_context = context ?? throw new ArgumentNullException(nameof(context));
			_client = client ?? throw new ArgumentNullException(nameof(client));
			_bulkImportSettings = bulk_import_settings ?? throw new ArgumentNullException(nameof(bulk_import_settings));

			ViewModel = new BulkImportEditorViewModel();

			ViewModel.Title = "AlraVia Content Manager - Bulk Import Settings";
			ViewModel.Query = _bulkImportSettings.Query;
			ViewModel.VariableDataTypes = GetEnumValuesAsComboBoxItems<VariableDataTypes>();
			// A null variable or update-field list in the settings becomes an empty collection
			// here, so Ok later writes back an empty list rather than null.
			ViewModel.SearchVariables = new ObservableCollection<SearchVariableViewModel>(_bulkImportSettings.SearchVariables?.Select(SearchVariableToViewModel) ?? []);
			ViewModel.FieldDataTypes = GetEnumValuesAsComboBoxItems<FieldDataTypes>();
			ViewModel.UpdateFieldsOnSuccess = new ObservableCollection<UpdateFieldViewModel>(_bulkImportSettings.UpdateFieldsOnSuccess?.Select(UpdateFieldToViewModel) ?? []);
			ViewModel.UpdateFieldsOnError = new ObservableCollection<UpdateFieldViewModel>(_bulkImportSettings.UpdateFieldsOnError?.Select(UpdateFieldToViewModel) ?? []);
			ViewModel.PageSize = _bulkImportSettings.PageSize;

			// Paging starts at page 1 of 1 with no response, so all four navigation commands stay
			// disabled until a search completes.
			ViewModel.CurrentSearchPage = 1;
			ViewModel.CurrentSearchTotalPages = 1;
			ViewModel.CurrentSearchPageItems = new ObservableCollection<Record>();

			// Each command is registered with the names of the view-model properties its
			// can-execute check reads. A new check that reads another property needs that name
			// added here too.
			ViewModel.Ok = Register(new DelegateCommand(Ok, CanClose), nameof(BulkImportEditorViewModel.IsBusy));
			ViewModel.Cancel = Register(new DelegateCommand(Cancel, CanClose), nameof(BulkImportEditorViewModel.IsBusy));
			ViewModel.SelectTemplate = Register(new DelegateCommand(SelectTemplate, CanSelectTemplate), nameof(BulkImportEditorViewModel.IsBusy));
			ViewModel.Search = Register(new AsyncDelegateCommand(() => RunAsyncTask(SearchAsync), CanSearch), nameof(BulkImportEditorViewModel.IsBusy), nameof(BulkImportEditorViewModel.Query));
			ViewModel.FirstPage = Register(new AsyncDelegateCommand(() => RunAsyncTask(FetchFirstPageAsync), CanNavigateToFirstPage), nameof(BulkImportEditorViewModel.IsBusy), nameof(BulkImportEditorViewModel.CurrentSearchPage));
			ViewModel.PreviousPage = Register(new AsyncDelegateCommand(() => RunAsyncTask(FetchPreviousPageAsync), CanNavigateToPreviousPage), nameof(BulkImportEditorViewModel.IsBusy), nameof(BulkImportEditorViewModel.CurrentSearchPage));
			ViewModel.NextPage = Register(new AsyncDelegateCommand(() => RunAsyncTask(FetchNextPageAsync), CanNavigateToNextPage), nameof(BulkImportEditorViewModel.IsBusy), nameof(BulkImportEditorViewModel.CurrentSearchPage), nameof(BulkImportEditorViewModel.CurrentSearchTotalPages));
			ViewModel.LastPage = Register(new AsyncDelegateCommand(() => RunAsyncTask(FetchLastPageAsync), CanNavigateToLastPage), nameof(BulkImportEditorViewModel.IsBusy), nameof(BulkImportEditorViewModel.CurrentSearchPage), nameof(BulkImportEditorViewModel.CurrentSearchTotalPages));

			AttachViewModelEvents();
		}

		/// <summary>
		/// Lists every enum member as a combo item named after the member. Enum.GetValues returns
		/// them ordered by underlying value, not by declaration order.
		/// </summary>
		private static List<ComboBoxItem<TEnum>> GetEnumValuesAsComboBoxItems<TEnum>()
		{
			return Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Select(value => new ComboBoxItem<TEnum>(Enum.GetName(typeof(TEnum), value), value)).ToList();
		}

		/// <summary>
		/// The finally block clears IsBusy even when the wrapped task throws, so the dialog cannot
		/// stay locked after a failure.
		/// </summary>
		private async Task RunAsyncTask(Func<Task> async_task)
		{
			ViewModel.IsBusy = true;
			try
			{
				await async_task.Invoke();
			}
			finally
			{
				ViewModel.IsBusy = false;
			}
		}

		private bool CanClose()
		{
			return !ViewModel.IsBusy;
		}

		private void Ok()
		{
			// Builds new lists from the view-model rows rather than sharing the observable
			// collections with the settings object.
			_bulkImportSettings.Query = ViewModel.Query;
			_bulkImportSettings.SearchVariables = ViewModel.SearchVariables.Select(SearchVariableFromViewModel).ToList();
			_bulkImportSettings.UpdateFieldsOnSuccess = ViewModel.UpdateFieldsOnSuccess.Select(UpdateFieldFromViewModel).ToList();
			_bulkImportSettings.UpdateFieldsOnError = ViewModel.UpdateFieldsOnError.Select(UpdateFieldFromViewModel).ToList();
			_bulkImportSettings.PageSize = ViewModel.PageSize;
			// Setting DialogResult closes a window shown as a modal dialog and reports true to its
			// caller.
			View.DialogResult = true;
		}

		private void Cancel()
		{
			View.DialogResult = false;
		}

		private bool CanSelectTemplate()
		{
			return !ViewModel.IsBusy;
		}

		private void SelectTemplate()
		{
			try
			{
				var choices = new[] { "Import recently added PDFs" };
				// Any result other than Success, such as a cancelled chooser, returns before the
				// view model is touched.
				if (_context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>().ShowChooseFromListForm("Templates", "Select template to apply", choices, choices[0], out var choice, null, GetViewHandle()) != PriraTor.Connectors.Sdk.Client.ActionResult.Success)
				{
					_context.Logger.LogInformation($"User cancelled template selection");
					return;
				}

				// The only template replaces the query, sets the page size to 50 and replaces the
				// whole variable list. Variables the user had entered are discarded.
				if (choice == "Import recently added PDFs")
				{
					ViewModel.Query = "electronic and extension:\"pdf\" updated:<<StartDate>> to <<EndDate>> and OCRStatus:\"Requested\"";
					ViewModel.PageSize = 50;
					ViewModel.SearchVariables.Clear();
					ViewModel.SearchVariables.Add(new SearchVariableViewModel { Name = "StartDate", DataType = VariableDataTypes.DateTime, Value = "<<NOW(yyyy-MM-dd'T'HH:mm:00zzz)>>", BeforeSearchModifier = "-1H30M", AfterSearchModifier = "", SaveOnCompletion = false });
					ViewModel.SearchVariables.Add(new SearchVariableViewModel { Name = "EndDate", DataType = VariableDataTypes.DateTime, Value = "<<NOW(yyyy-MM-dd'T'HH:mm:00zzz)>>", BeforeSearchModifier = "-0H30M", AfterSearchModifier = "", SaveOnCompletion = false });
				}
			}
			catch (Exception ex)
			{
				_context.Logger.LogWarning(ex, ex.ToString());
				System.Windows.MessageBox.Show(View, ex.Message, "Select Template Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
			}
		}

		private async Task SearchAsync()
		{
			try
			{
				// Results are cleared first, so a failed search leaves the grid empty. The
				// previous query and response stay stored, though, so navigation can still page
				// through the old search.
				ViewModel.CurrentSearchPageItems.Clear();

				var query = ViewModel.Query;
				var search_variables = ViewModel.SearchVariables.Select(SearchVariableFromViewModel).ToList();

				search_variables.ForEach(search_variable =>
				{
					// Placeholders are replaced on the converted copies, so the values shown in
					// the dialog keep their placeholder text. A null value becomes an empty string
					// first.
					search_variable.Value = _context.ReplacePlaceholders(search_variable.Value ?? "");
				});

				var import_query = DocumentImporter.ApplyBeforeSearchModifiersAndBuildQuery(_context, search_variables, query);
				// The preview always starts at record 1 and uses the page size currently entered.
				var records_response = await DocumentImporter.SearchForImportDocumentsAsync(_context, _client, import_query, 1, ViewModel.PageSize);
				_context.Logger.LogInformation($"Search Title = {records_response.SearchTitle}");
				ViewModel.CurrentSearchQuery = import_query;
				ViewModel.CurrentSearchPageResponse = records_response;
				ViewModel.CurrentSearchPage = 1;
				// Total pages round the record count up. For example, a count of 120 with page
				// size 50 gives 2.4, so 3 pages; a count of 0 gives 0 pages.
				ViewModel.CurrentSearchTotalPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(records_response.Count) / Convert.ToDouble(ViewModel.PageSize)));
				// Saving the page size used means later page fetches compute offsets the same way
				// as this search did.
				ViewModel.CurrentSearchPageSize = ViewModel.PageSize;
				records_response.Results.ForEach(item => ViewModel.CurrentSearchPageItems.Add(item));
			}
			catch (Exception ex)
			{
				_context.Logger.LogWarning(ex, ex.ToString());
				System.Windows.MessageBox.Show(View, ex.Message, "Search Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
			}
		}

		private async Task FetchPage(int page_number)
		{
			try
			{
				ViewModel.CurrentSearchPageItems.Clear();

				// Converts a 1-based page number to a 1-based record offset. For example, page 3
				// with page size 50 gives (3 − 1) × 50 + 1 = 101.
				var record_number = ((page_number - 1) * ViewModel.CurrentSearchPageSize) + 1;
				var records_response = await DocumentImporter.SearchForImportDocumentsAsync(_context, _client, ViewModel.CurrentSearchQuery, record_number, ViewModel.CurrentSearchPageSize);
				ViewModel.CurrentSearchPageResponse = records_response;
				ViewModel.CurrentSearchPage = page_number;
				// The total is recomputed from each response, so it follows any change in the
				// count since the first search.
				ViewModel.CurrentSearchTotalPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(records_response.Count) / Convert.ToDouble(ViewModel.CurrentSearchPageSize)));
				records_response.Results.ForEach(item => ViewModel.CurrentSearchPageItems.Add(item));
			}
			catch (Exception ex)
			{
				_context.Logger.LogWarning(ex, ex.ToString());
				System.Windows.MessageBox.Show(View, ex.Message, "Fetch Page Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
			}
		}

		private bool CanSearch()
		{
			return !ViewModel.IsBusy && !string.IsNullOrWhiteSpace(ViewModel.Query);
		}

		private async Task FetchFirstPageAsync()
		{
			await FetchPage(1);
		}

		private bool CanNavigateToFirstPage()
		{
			// A response exists only after a search or page fetch has completed, so before that no
			// navigation is possible.
			return !ViewModel.IsBusy && ViewModel.CurrentSearchPageResponse != null && ViewModel.CurrentSearchPage > 1;
		}

		private async Task FetchPreviousPageAsync()
		{
			// CanNavigateToPreviousPage guarantees the current page is above 1, so the requested
			// page is never below 1.
			await FetchPage(ViewModel.CurrentSearchPage - 1);
		}

		private bool CanNavigateToPreviousPage()
		{
			return !ViewModel.IsBusy && ViewModel.CurrentSearchPageResponse != null && ViewModel.CurrentSearchPage > 1;
		}

		private async Task FetchNextPageAsync()
		{
			await FetchPage(ViewModel.CurrentSearchPage + 1);
		}

		private bool CanNavigateToNextPage()
		{
			// With 0 total pages the test 1 < 0 fails, so Next and Last stay disabled for an empty
			// result.
			return !ViewModel.IsBusy && ViewModel.CurrentSearchPageResponse != null && ViewModel.CurrentSearchPage < ViewModel.CurrentSearchTotalPages;
		}

		private async Task FetchLastPageAsync()
		{
			// Uses the total computed from the most recent response, not the total from the
			// original search.
			await FetchPage(ViewModel.CurrentSearchTotalPages);
		}

		private bool CanNavigateToLastPage()
		{
			return !ViewModel.IsBusy && ViewModel.CurrentSearchPageResponse != null && ViewModel.CurrentSearchPage < ViewModel.CurrentSearchTotalPages;
		}

		/// <summary>
		/// Copies all eight variable properties one by one. SearchVariableFromViewModel is the
		/// exact reverse, so a property added to one mapping must be added to the other.
		/// </summary>
		private static SearchVariableViewModel SearchVariableToViewModel(SearchVariable search_variable)
		{
			return new SearchVariableViewModel
			{
				Name = search_variable.Name,
				DataType = search_variable.DataType,
				Value = search_variable.Value,
				Minimum = search_variable.Minimum,
				Maximum = search_variable.Maximum,
				BeforeSearchModifier = search_variable.BeforeSearchModifier,
				AfterSearchModifier = search_variable.AfterSearchModifier,
				SaveOnCompletion = search_variable.SaveOnCompletion
			};
		}

		/// <summary>
		/// Used both by Ok to save the settings and by SearchAsync to build the preview query from
		/// the current edits.
		/// </summary>
		private static SearchVariable SearchVariableFromViewModel(SearchVariableViewModel search_variable)
		{
			return new SearchVariable
			{
				Name = search_variable.Name,
				DataType = search_variable.DataType,
				Value = search_variable.Value,
				Minimum = search_variable.Minimum,
				Maximum = search_variable.Maximum,
				BeforeSearchModifier = search_variable.BeforeSearchModifier,
				AfterSearchModifier = search_variable.AfterSearchModifier,
				SaveOnCompletion = search_variable.SaveOnCompletion
			};
		}

		/// <summary>
		/// Copies name, data type and value. UpdateFieldFromViewModel reverses it, and each new
		/// property must be added to both mappings.
		/// </summary>
		private static UpdateFieldViewModel UpdateFieldToViewModel(UpdateField update_field)
		{
			return new UpdateFieldViewModel
			{
				Name = update_field.Name,
				DataType = update_field.DataType,
				Value = update_field.Value
			};
		}

		private static UpdateField UpdateFieldFromViewModel(UpdateFieldViewModel update_field)
		{
			return new UpdateField
			{
				Name = update_field.Name,
				DataType = update_field.DataType,
				Value = update_field.Value
			};
		}
	}
}
