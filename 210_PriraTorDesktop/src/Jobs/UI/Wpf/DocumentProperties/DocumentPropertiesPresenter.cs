using PriraTor.Core.Documents.DocumentPropertyProviders;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;
using NodaTime;

namespace PriraTor.Desktop.Jobs.UI.Wpf.DocumentProperties;

/// <summary>
/// Fetches properties from every provider at once and fills the list as each one finishes.
/// </summary>
internal class DocumentPropertiesPresenter : PresenterWindowBaseDeprecated<DocumentPropertiesViewModel>
{
    private readonly IEnumerable<IDocumentPropertiesProvider> _propertyProviders;
    private readonly ILogger _logger;

    public DocumentPropertiesPresenter(IEnumerable<IDocumentPropertiesProvider> property_providers, string image_path, ILogger logger)
    {
        _propertyProviders = property_providers;
        _logger = logger;
        ViewModel = new DocumentPropertiesViewModel
        {
            ImagePath = image_path
        };
        // Called here because this base class does not hook up view-model events itself.
        AttachViewModelEvents();
    }

    protected override void AttachViewEvents()
    {
        base.AttachViewEvents();
        View.ContentRendered += View_ContentRendered;
    }

    /// <summary>
    /// async void as an event handler; UpdatePropertiesAsync catches its own exceptions, so none
    /// escape here.
    /// </summary>
    private async void View_ContentRendered(object? sender, EventArgs e)
    {
        await UpdatePropertiesAsync();
    }

    private async Task UpdatePropertiesAsync()
    {
        ViewModel.IsBusy = true;
        try
        {
            // start each fetch loop and keep track of the tasks
            var property_tasks = _propertyProviders.Select(provider => provider.GetProperties()).ToList();
            // A separate copy, so finished tasks can be removed while property_tasks keeps each
            // provider's original index.
            var running_tasks = property_tasks.ToList();
            var property_grid_view_column = ((DocumentPropertiesView)View).PropertyGridViewColumn;

            // insert place holder 'Loading...' while waiting for properties to be fetched
            var placeholder_properties = _propertyProviders.Select(provider => new PriraTor.Documents.DocumentProperty { Name = "Loading...", Value = string.Empty }).ToList();
            placeholder_properties.ForEach(property => ViewModel.DocumentProperties.Add(property));

            // process all properties as each task(provider) completes, until there aren't any more
            while (running_tasks.Count > 0)
            {
                // wait for any of the provider to complete and process its results
                var complete_task = await Task.WhenAny(running_tasks);
                running_tasks.Remove(complete_task);

                // get index to insert properties into
                // remove placeholder for this provider
                int task_index = property_tasks.IndexOf(complete_task);
                // Looked up again each time, because earlier insertions shift the positions in the
                // collection.
                int collection_index = ViewModel.DocumentProperties.IndexOf(placeholder_properties[task_index]);
                ViewModel.DocumentProperties.RemoveAt(collection_index);

                // Insert the properties of the provider
                foreach (var property in await complete_task)
                {
                    // Inserting at an increasing index keeps the provider's own ordering.
                    ViewModel.DocumentProperties.Insert(collection_index, property);
                    collection_index++;
                }

                // Set to actual width - then to Double.NaN for Auto-size behaviour
                property_grid_view_column.Width = property_grid_view_column.ActualWidth;
                property_grid_view_column.Width = double.NaN;
            }
        }
        catch (Exception ex)
        {
            // A failure from one provider ends the loop, so the other placeholders stay in place;
            // the error is only logged.
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            // Cleared whether the fetch succeeded or failed, so the view never stays busy.
            ViewModel.IsBusy = false;
        }
    }
}
