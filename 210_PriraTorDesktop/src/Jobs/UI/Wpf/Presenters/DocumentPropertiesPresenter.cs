/*
 * Fills a document properties window once it has rendered. One "Loading..." row per property
 * provider is shown first, and each provider's results replace its row as its task finishes, so
 * rows keep provider order. IsBusy stays set for the whole load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PriraTor.Core.Documents.DocumentPropertyProviders;
using PriraTor.Desktop.Jobs.UI.Wpf.ViewModels;
using PriraTor.Desktop.Jobs.UI.Wpf.Views;
using PriraTor.Documents;
using Microsoft.Extensions.Logging;

// ReSharper disable PossiblyMistakenUseOfParamsMethod

namespace PriraTor.Desktop.Jobs.UI.Wpf.Presenters
{
	class DocumentPropertiesPresenter : PriraTor.UI.Wpf.Framework.PresenterWindowBaseDeprecated<DocumentPropertiesViewModel>
	{
		private readonly IEnumerable<IDocumentPropertiesProvider> _propertyProviders;
		private readonly ILogger _logger;
		
		public DocumentPropertiesPresenter(
			IEnumerable<IDocumentPropertiesProvider> property_providers,
			string? image_path,
			ILogger logger)
		{
			_propertyProviders = property_providers;
			_logger = logger;
			
			ViewModel = new DocumentPropertiesViewModel()
			{
				ImagePath = image_path
			};
			
			AttachViewModelEvents();
		}
		
		protected override void AttachViewEvents()
		{
			base.AttachViewEvents();
			
			// Loading starts on ContentRendered, so the window is already visible while the
			// providers run.
			View.ContentRendered += View_ContentRendered;
		}

		private async void View_ContentRendered(object? sender, System.EventArgs e)
		{
			await UpdatePropertiesAsync();
		}


		private async Task UpdatePropertiesAsync()
		{
			ViewModel.IsBusy = true;
			
			try
			{
				// All providers are started here at once. property_tasks keeps provider order for
				// the index lookup below, while running_tasks shrinks as tasks finish.
				var property_tasks = _propertyProviders.Select(provider => provider.GetProperties()).ToList();
				var running_tasks = property_tasks.ToList();

				var property_grid = (DocumentPropertiesView)View;
				var property_grid_view_column = property_grid.PropertyGridViewColumn;
				
				var placeholder_properties = _propertyProviders.Select(provider => new DocumentProperty()
				{
					Name = "Loading...",
					Value = string.Empty
				}).ToList();
				
				placeholder_properties.ForEach(property =>  ViewModel.DocumentProperties.Add(property));
				
				while (running_tasks.Count > 0)
				{
					var finished_task = await Task.WhenAny(running_tasks);
					running_tasks.Remove(finished_task);

					// Example: providers A, B and C get placeholders at 0, 1 and 2. If B finishes
					// first with two properties, they take indexes 1 and 2 in place of its
					// placeholder, and C's placeholder moves to 3.
					var provider_index = property_tasks.IndexOf(finished_task);
					int collection_index = ViewModel.DocumentProperties.IndexOf(placeholder_properties[provider_index]);

					ViewModel.DocumentProperties.RemoveAt(collection_index);

					var properties = await finished_task;

					foreach (var property in properties)
					{
						ViewModel.DocumentProperties.Insert(collection_index, property);
						collection_index++;
					}
					
					// Setting Width to its current ActualWidth and then to NaN makes the
					// auto-sized column measure again to fit the new rows.
					property_grid_view_column.Width = property_grid_view_column.ActualWidth;
					property_grid_view_column.Width = double.NaN;


				}
			}
			catch (System.Exception exception)
			{
				// An exception from any provider ends the loop and is logged here; placeholders of
				// providers not yet handled stay in the list.
				_logger.LogError(exception, exception.ToString());
			}
			finally
			{
				ViewModel.IsBusy = false;
			}
		}
	}
}
