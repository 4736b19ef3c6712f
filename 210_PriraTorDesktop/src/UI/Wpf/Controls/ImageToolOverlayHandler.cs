/*
 * Turns mouse input on an image view into tool results. Rectangle tools draw a rubberband on the
 * view, and line tools let a NotateXpress annotation layer draw a line. Either way, an
 * ImageToolElement holding the current tool and area is sent to ItemAddedCommand. The constructor
 * sets up one NotateXpress instance for the object's lifetime. OnAttach binds it and the mouse and
 * key handlers to a view, builds a fresh layer and selects the tool, and OnDetach undoes this.
 * Changing CurrentTool reselects the tool only while attached.
 */
namespace PriraTor.Desktop.UI.Wpf.Controls
{
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;

    using Drarivan.ImagXpressSdk;
    using Drarivan.NotateXpressSdk;

    using Point = System.Drawing.Point;

    /// <summary>
    /// Result of one tool use. For line tools, Area starts at the first endpoint and its size is
    /// the offset to the second, so its width or height can be negative.
    /// </summary>
    internal class ImageToolElement
    {
        public PriraTor.Desktop.UI.Wpf.MainViewer.ImageTools Tool { get; set; }

        public Rectangle Area { get; set; }
    }

    internal class ImageToolOverlayHandler : ImageOverlayHandler, IDisposable
    {
        public ImageToolOverlayHandler()
        {
            Name = nameof(ImageToolOverlayHandler);
            _notateXpress = new NotateXpress();
            _notateXpress.FontScaling = FontScaling.ResolutionY;
            _notateXpress.LineScaling = LineScaling.Normal;
            _notateXpress.ImagXpressLoad = false;
            _notateXpress.ImagXpressSave = false;

            // Hides five permanent context menu items by their numeric IDs.
            _notateXpress.MenuSetItemVisible(MenuType.Permanent, AnnotationTool.NoTool, 19, 0, false, false);
            _notateXpress.MenuSetItemVisible(MenuType.Permanent, AnnotationTool.NoTool, 25, 0, false, false);
            _notateXpress.MenuSetItemVisible(MenuType.Permanent, AnnotationTool.NoTool, 33, 0, false, false);
            _notateXpress.MenuSetItemVisible(MenuType.Permanent, AnnotationTool.NoTool, 1000, 0, false, false);
            _notateXpress.MenuSetItemVisible(MenuType.Permanent, AnnotationTool.NoTool, 1001, 0, false, false);
            _notateXpress.SetUseCustomCursorType(CursorSelection.CursorSelectionAndElementCreation, AnnotationTool.EllipseTool, System.Windows.Forms.Cursors.Cross.Handle);
            // Subscribed once in the constructor, so annotations from every later attach go
            // through NotateXpress_AnnotationAdded.
            _notateXpress.AnnotationAdded += NotateXpress_AnnotationAdded;
        }

        public PriraTor.Desktop.UI.Wpf.MainViewer.ImageTools CurrentTool
        {
            get => (PriraTor.Desktop.UI.Wpf.MainViewer.ImageTools)GetValue(CurrentToolProperty);
            set => SetValue(CurrentToolProperty, value);
        }

        public ICommand ItemAddedCommand
        {
            get => (ICommand)GetValue(ItemAddedCommandProperty);
            set => SetValue(ItemAddedCommandProperty, value);
        }

        /// <summary>
        /// The default None selects no annotation tool and leaves the rubberband off. Every change
        /// runs OnCurrentToolChangedCallback.
        /// </summary>
        public static readonly DependencyProperty CurrentToolProperty = DependencyProperty.Register(
            "CurrentTool",
            typeof(PriraTor.Desktop.UI.Wpf.MainViewer.ImageTools),
            typeof(ImageToolOverlayHandler),
            new PropertyMetadata(PriraTor.Desktop.UI.Wpf.MainViewer.ImageTools.None, OnCurrentToolChangedCallback));

        public static readonly DependencyProperty ItemAddedCommandProperty = DependencyProperty.Register("ItemAddedCommand", typeof(ICommand), typeof(ImageToolOverlayHandler), new PropertyMetadata(null));

        protected override void OnAttach(ImageXView imagexview, byte[] annotation_data)
        {
            // Suppresses AnnotationAdded while layers are cleared and rebuilt, so setup does not
            // send results to ItemAddedCommand.
            _ignoreAnnotationEvents = true;

            _imageXView = imagexview;
            _imageXView.MouseDown += ImageXView_MouseDown;
            _imageXView.MouseUp += ImageXView_MouseUp;
            _imageXView.MouseMove += ImageXView_MouseMove;
            _imageXView.PreviewKeyDown += ImageXView_PreviewKeyDown;

            // Clearing and re-adding layers means annotations drawn during an earlier attach do
            // not carry over.
            _notateXpress.ClientWindow = imagexview.Handle;
            _notateXpress.Layers.Clear();
            AddNewLayer();

            // Must follow AddNewLayer, because SelectCurrentTool writes to _layer.Toolbar.
            SelectCurrentTool();
            _ignoreAnnotationEvents = false;
        }

        protected override void OnDetach()
        {
            // Stays true after detach, so annotations raised before the next OnAttach are not
            // reported.
            _ignoreAnnotationEvents = true;

            _imageXView.MouseDown -= ImageXView_MouseDown;
            _imageXView.MouseUp -= ImageXView_MouseUp;
            _imageXView.MouseMove -= ImageXView_MouseMove;
            _imageXView.PreviewKeyDown -= ImageXView_PreviewKeyDown;
            // With the view null, SelectCurrentTool would fail, which is why OnCurrentToolChanged
            // checks IsAttached.
            _imageXView = null;

            _notateXpress.Layers.Clear();
            _notateXpress.ClientDisconnect();
        }

        private void AddNewLayer()
        {
            // Named from local time as day/month/year | hour:minute:second, using the culture's
            // date separator and a 12-hour clock without AM/PM. The layer is active with its
            // toolbar enabled so the tool set in SelectCurrentTool draws on it.
            _layer = new Layer
            {
                Name = DateTime.Now.ToString("dd/MM/yyyy | hh:mm:ss"),
                Active = true,
                Visible = true,
                Toolbar =
                {
                    Enabled = true
                }
            };
            _notateXpress.Layers.Add(_layer);
        }

        /// <summary>
        /// DependencyProperty metadata needs a static callback, so this one forwards to the
        /// instance whose property changed.
        /// </summary>
        private static void OnCurrentToolChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
            ((ImageToolOverlayHandler)sender).OnCurrentToolChanged();

        private void OnCurrentToolChanged()
        {
            // A tool set before attach is only stored, and OnAttach applies it later.
            if (IsAttached)
            {
                SelectCurrentTool();
            }
        }

        private void SelectCurrentTool()
        {
            // Reset first, so only the rectangle tools below turn the rubberband on.
            _useRubberband = false;

            switch (CurrentTool)
            {
                case MainViewer.ImageTools.CropBorder:
                case MainViewer.ImageTools.EraseBorder:
                case MainViewer.ImageTools.EraseArea:
                case MainViewer.ImageTools.SendToSecondaryViewer:
                case MainViewer.ImageTools.Ruler:
                case MainViewer.ImageTools.CopyToClipboard:
                    // Rectangle tools turn annotation drawing off, show a cross cursor, and let
                    // the mouse handlers drive the view's rubberband.
                    _layer.Toolbar.Selected = AnnotationTool.NoTool;
                    _imageXView.Cursor = System.Windows.Forms.Cursors.Cross;
                    _useRubberband = true;
                    break;
                case MainViewer.ImageTools.MeasureDistance:
                case MainViewer.ImageTools.MeasureLegend:
                    // Line tools draw a red line annotation of width 1, and AnnotationAdded
                    // reports it when finished.
                    _layer.Toolbar.Selected = AnnotationTool.LineTool;
                    _layer.Toolbar.LineToolbarDefaults.PenColor = System.Drawing.Color.Red;
                    _layer.Toolbar.LineToolbarDefaults.PenWidth = 1;
                    break;
                case MainViewer.ImageTools.RotateUsingLine:
                    _layer.Toolbar.Selected = AnnotationTool.LineTool;
                    _layer.Toolbar.LineToolbarDefaults.PenColor = System.Drawing.Color.Red;
                    _layer.Toolbar.LineToolbarDefaults.PenWidth = 1;
                    break;
                default:
                    // Any other tool, including None, neither draws annotations nor uses the
                    // rubberband.
                    _layer.Toolbar.Selected = AnnotationTool.NoTool;
                    break;
            }
        }

        private void NotateXpress_AnnotationAdded(object sender, AnnotationAddedEventArgs e)
        {
            if (_ignoreAnnotationEvents)
            {
                return;
            }

            // Uses the tool current when the annotation is added. Does nothing when no command is
            // bound.
            ItemAddedCommand?.Execute(new ImageToolElement { Tool = CurrentTool, Area = LineOrBoundingRectandle(e.Element) });
        }

        private static Rectangle LineOrBoundingRectandle(Element element)
        {
            // A line becomes a rectangle built from its two endpoints, and any other element uses
            // its bounding rectangle.
            if (element is LineTool line)
            {
                return PointArrayToBoundingRectangle(line.GetPoints());
            }
            else
            {
                return element.BoundingRectangle;
            }
        }

        private static Rectangle PointArrayToBoundingRectangle(Point[] points)
        {
            // Any count other than two throws, and the exception leaves the AnnotationAdded
            // handler.
            if (points.Length != 2)
            {
                throw new ArgumentException(
                    $"{points.Length} points provided but expected 2 when creating a rectangle");
            }

            // Keeps the direction. Points (50,40) and (20,100) give X=50, Y=40, Width=-30,
            // Height=60, so the second endpoint is Location plus Size.
            return new Rectangle(
                points[0], new System.Drawing.Size(points[1].X - points[0].X, points[1].Y - points[0].Y));
        }

        private void ImageXView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // this method is registered to ImageXView because key events are not sent to the overlay control.
            if (_useRubberband)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                {
                    // Disabling the rubberband makes MouseMove and MouseUp skip it, so the
                    // cancelled drag is never reported.
                    _imageXView.Rubberband.Enabled = false;
                    _imageXView.Rubberband.Clear();
                }
            }
        }

        private void ImageXView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_useRubberband && _imageXView.Rubberband.Enabled)
            {
                // Moves only update the rubberband while it is enabled, so after Escape the drag
                // stops following the mouse.
                _imageXView.Rubberband.Update(e.Location);
            }
        }

        private void ImageXView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only the left button starts a drag. Clear removes any earlier rectangle before Start
            // anchors a new one at the press point.
            if (_useRubberband && (e.Button == System.Windows.Forms.MouseButtons.Left))
            {
                _imageXView.Rubberband.Clear();
                _imageXView.Rubberband.Start(e.Location);
            }
        }

        private void ImageXView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_useRubberband && _imageXView.Rubberband.Enabled)
            {
                // A final update with the release point, so the dimensions include the last
                // movement.
                _imageXView.Rubberband.Update(e.Location);

                // fetch the dimensions and then stop the rubberband
                var rect = _imageXView.Rubberband.Dimensions;
                _imageXView.Rubberband.Stop();

                // only register area if it's not zero
                if (rect.Width > 0 && rect.Height > 0)
                {
                    ItemAddedCommand?.Execute(new ImageToolElement { Tool = CurrentTool, Area = rect });
                }
            }
        }

        #region IDisposable

        /// <summary>
        /// Releases only the NotateXpress instance, and _isDisposed makes repeat calls do nothing.
        /// Event subscriptions on an attached view are left as they are.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _notateXpress?.Dispose();
                    _notateXpress = null;
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        /// <summary>
        /// Replaced on each attach, and it must exist before SelectCurrentTool runs.
        /// </summary>
        private Layer _layer;

        private NotateXpress _notateXpress;

        private bool _ignoreAnnotationEvents;

        private ImageXView _imageXView;

        /// <summary>
        /// True while a rectangle tool is selected, and the mouse and key handlers check it first.
        /// </summary>
        private bool _useRubberband;

        private bool _isDisposed;
    }
}
