using System.Collections.ObjectModel;
using PriraTor.Desktop.UI.Wpf.BatchManager;

namespace Desktop.Tests.Desktop;

/// <summary>
/// The batch manager's list: a batch added or deleted refreshes the bound list, a replaced list no
/// longer does, and a row's number follows its index.
/// </summary>
public class BatchManagerTests
{
    [Fact]
    public void Batch_list_changes_refresh_only_the_list_shown()
    {
        var view_model = new BatchManagerViewModel();
        var old_list = new ObservableCollection<StoredBatchViewModel> { new() };
        view_model.StoredBatches = old_list;
        view_model.StoredBatches = new ObservableCollection<StoredBatchViewModel>();
        var changed = new List<string>();
        view_model.PropertyChanged += (_, e) => changed.Add(e.PropertyName!);

        old_list.Clear();
        Assert.Empty(changed);
        view_model.StoredBatches.Add(new StoredBatchViewModel { Index = 4 });
        Assert.Equal(["StoredBatches"], changed);
        Assert.Equal(5, view_model.StoredBatches[0].Number);
    }
}
