/*
 * Bindable result for one rego point in a summary. It holds the point's number, search text,
 * status and original location, where it was found and the offset, plus references to the template
 * and current search images. Each property keeps a backing field and goes through the base class's
 * setter helpers, with SetNullableProperty used for the two nullable points.
 */
using System.Drawing;

using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Kfis.UI.Wpf.RegoPointResultSummary;
internal class RegoPointResultViewModel : ObservableObject
    {
        #region Properties

        /// <summary>
        /// Number starts at 0 and SearchText starts as an empty string.
        /// </summary>
        private int _number = 0;
        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                SetValueProperty(ref _number, value);
            }
        }

        private string _searchText = string.Empty;
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                SetProperty(ref _searchText, value);
            }
        }

        private RegoPointStatus _status;
        public RegoPointStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                SetValueProperty(ref _status, value);
            }
        }

        /// <summary>
        /// A System.Drawing.Point, so its coordinates are integers.
        /// </summary>
        private Point _originalLocation;
        public Point OriginalLocation
        {
            get
            {
                return _originalLocation;
            }
            set
            {
                SetValueProperty(ref _originalLocation, value);
            }
        }

        /// <summary>
        /// Nullable so that the absence of a location can be told apart from a real point at (0,
        /// 0). It is null until assigned.
        /// </summary>
        private Point? _foundAt = null;
        public Point? FoundAt
        {
            get
            {
                return _foundAt;
            }
            set
            {
                SetNullableProperty(ref _foundAt, value);
            }
        }

        /// <summary>
        /// Nullable like FoundAt. The class does not compute it from OriginalLocation and FoundAt,
        /// so it must be set separately.
        /// </summary>
        private Point? _offset;
        public Point? Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                SetNullableProperty(ref _offset, value);
            }
        }

        /// <summary>
        /// Declared non-nullable but not initialized, so both image references are null until
        /// assigned.
        /// </summary>
        private ImageViewPage _templateSearchImageReference;
        public ImageViewPage TemplateSearchImageReference
        {
            get
            {
                return _templateSearchImageReference;
            }
            set
            {
                SetProperty(ref _templateSearchImageReference, value);
            }
        }

        private ImageViewPage _currentSearchImageReference;
        public ImageViewPage CurrentSearchImageReference
        {
            get
            {
                return _currentSearchImageReference;
            }
            set
            {
                SetProperty(ref _currentSearchImageReference, value);
            }
        }

        #endregion Properties
    }
