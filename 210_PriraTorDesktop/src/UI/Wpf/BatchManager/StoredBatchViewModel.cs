/*
 * View model for one stored batch row, holding who saved it, job name, description, source,
 * identifier, save date, document and page counts and a selection flag. Index is the zero-based
 * position, and Number is derived from it for display.
 */
using PriraTor.UI.Wpf.Framework;
using PriraTor.Desktop.UI.Wpf.Framework;
using System;

namespace PriraTor.Desktop.UI.Wpf.BatchManager
{
	internal class StoredBatchViewModel:ObservableObject
	{
		private string _byUser = string.Empty;
		private string _jobName = string.Empty;
		private string _description = string.Empty;
		private string _source = string.Empty;

		private int _index = 0;
		private Guid _guid = Guid.Empty;
        private DateTime _savedDate;
        private int _documentCount = 0;
        private int _pageCount = 0;
        private bool _selected = false;


        public StoredBatchViewModel()
		{

		}

		#region Properties
		/// <summary>
		/// One-based position derived from Index: an Index of 0 gives Number 1, and 4 gives 5.
		/// </summary>
		public int Number
		{
			get { return _index + 1; }
		}

		public int Index
		{
			get { return _index; }
			// Number has no setter of its own, so its change is announced here after Index is
			// stored; without this, a bound Number column would keep showing the old value.
			set
			{
				SetValueProperty<int>(ref _index, value, "Index");
				NotifyPropertyChanged("Number");
			}
		}

		public Guid Guid
		{
			get { return _guid; }
			set 
            {
                SetValueProperty<Guid>(ref _guid, value, "Guid");
            }
		}
		
		public DateTime SaveDate
		{
			get { return _savedDate; }
			set
			{
				SetValueProperty<DateTime>(ref _savedDate, value, "SaveDate");
			}
		}

        public string ByUser
        {
            get { return _byUser; }
            set { SetProperty(ref _byUser, value, "ByUser"); }
        }

        public string JobName
        {
            get { return _jobName; }
            set { SetProperty(ref _jobName, value, "JobName"); }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value, "Description"); }
        }

        public string Source
        {
            get { return _source; }
            set { SetProperty(ref _source, value, "Source"); }
        }

		public int DocumentCount
		{
			get { return _documentCount; }
			set
			{
				SetValueProperty<int>(ref _documentCount, value, "DocumentCount");
			}
		}

		public int PageCount
		{
			get { return _pageCount; }
			set
			{
				SetValueProperty<int>(ref _pageCount, value, "PageCount");
			}
		}

		/// <summary>
		/// Per-row selection flag.
		/// </summary>
		public bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				SetValueProperty<bool>(ref _selected, value, "Selected");
			}
		}
		#endregion

	}
}
