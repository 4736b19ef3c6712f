/*
 * Pairs a job's display Name with its Uid as one bindable entry in the editor's Jobs list; both
 * start null and are set independently.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels
{
    internal class JobTypeOptionViewModel : ObservableObject
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }


        private string _uid;
        public string Uid
        {
            get { return _uid; }
            set { SetProperty(ref _uid, value); }
        }
    }
}
