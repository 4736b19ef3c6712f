using System.Collections.ObjectModel;

namespace PriraTor.UI.Wpf.Framework;

/// <summary>
/// An observable collection filled from a sequence when made (written for the build: the desktop's options screen
/// lists its migration tools in one).
/// </summary>
public class ObservableCollectionPlus<T> : ObservableCollection<T>
{
    public ObservableCollectionPlus()
    {
    }

    public ObservableCollectionPlus(IEnumerable<T> items) : base(items)
    {
    }
}
