/*
 * Shows one editable rectangle zone over an ImageXView page through a NotateXpress annotation
 * layer and keeps it in step with the two-way bound FieldZone property. OnAttach hooks the
 * annotation engine to the view's window, builds the single layer, draws the current zone and
 * subscribes to annotation and double-click events. OnDetach undoes this, and the zone and tool
 * methods rely on the layer that OnAttach creates. Drawing or moving a rectangle writes a new
 * FieldZone, a FieldZone set from outside redraws the rectangle, and _isSyncingProperties stops
 * either direction from echoing into the other.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Core.Logging;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Application = System.Windows.Forms.Application;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using Point = System.Drawing.Point;
using LoggerFactory = PriraTor.Core.Logging.LoggerFactory;

namespace PriraTor.Desktop.UI.Wpf.Controls
{
    /// <summary>
    /// Extended ImageOverlayHandler wich manages the XImageDisplay as well as a notate xpress overlay towards displaying
    /// annotations on the image
    /// </summary>
    internal class KfiZoneOverlayHandler : ImageOverlayHandler, IDisposable
    {
        /// <summary>
        /// ToolEnabled switches the layer between the rectangle drawing tool and the pointer, and
        /// the change is applied only while attached.
        /// </summary>
        public static readonly DependencyProperty ToolEnabledProperty = DependencyProperty.Register(nameof(ToolEnabled), typeof(bool), typeof(KfiZoneOverlayHandler), new PropertyMetadata(false, OnToolEnabledChangedCallback));
        /// <summary>
        /// A zero-based page index, compared with the one-based FieldZone.PageNumber. It has no
        /// change callback, so a new value takes effect the next time ResetZoneElement runs or a
        /// zone is written.
        /// </summary>
        public static readonly DependencyProperty ViewedPageIndexProperty = DependencyProperty.Register(nameof(ViewedPageIndex), typeof(int), typeof(KfiZoneOverlayHandler), new PropertyMetadata(0));
        /// <summary>
        /// Binds two-way by default, so zones written by this handler flow back to the bound
        /// source. Outside changes redraw the rectangle through OnFieldZoneChangedCallback.
        /// </summary>
        public static readonly DependencyProperty FieldZoneProperty = DependencyProperty.Register(nameof(FieldZone), typeof(FieldZoneViewModel), typeof(KfiZoneOverlayHandler), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFieldZoneChangedCallback));
        /// <summary>
        /// Run with a null parameter after the user draws a new zone, if it can execute.
        /// </summary>
        public static readonly DependencyProperty UserAddedZoneCommandProperty = DependencyProperty.Register(nameof(UserAddedZoneCommand), typeof(ICommand), typeof(KfiZoneOverlayHandler), new PropertyMetadata(null));
        public static readonly DependencyProperty ZoneDoubleClickCommandProperty = DependencyProperty.Register(nameof(ZoneDoubleClickCommand), typeof(ICommand), typeof(KfiZoneOverlayHandler), new PropertyMetadata(null));

        private NotateXpress? _notateXpress;
        private Layer? _layer;

        /// <summary>
        /// True while this class itself is changing the layer or FieldZone, so the resulting
        /// annotation events and property callbacks are ignored rather than echoed back.
        /// </summary>
        private bool _isSyncingProperties;
        /// <summary>
        /// Created once, then added to the application's message loop in OnAttach and removed in
        /// OnDetach.
        /// </summary>
        private MouseMessageFilter _mouseMessageFilter = new MouseMessageFilter();
        private ImageXView? _imageXView;

        private readonly ILogger _logger;

        private bool _isDisposed;

        public KfiZoneOverlayHandler()
        {
            _logger = LoggerFactory.Instance.CreateLogger(nameof(KfiZoneOverlayHandler));

            Name = nameof(KfiZoneOverlayHandler);
            _notateXpress = new NotateXpress();
            _notateXpress.FontScaling = FontScaling.Normal;
            _notateXpress.LineScaling = LineScaling.Normal;
            _notateXpress.ImagXpressLoad = false;
            _notateXpress.ImagXpressSave = false;

            // Hides each TopMenuId entry of the NotateXpress context menu.
            foreach (TopMenuId menuId in Enum.GetValues(typeof(TopMenuId)))
            {
                _notateXpress.MenuSetItemVisible(MenuType.Context, AnnotationTool.NoTool, (int)menuId, 0, false, false);
            }
        }

        public bool ToolEnabled
        {
            get => (bool)GetValue(ToolEnabledProperty);
            set => SetValue(ToolEnabledProperty, value);
        }

        public int ViewedPageIndex
        {
            get => (int)GetValue(ViewedPageIndexProperty);
            set => SetValue(ViewedPageIndexProperty, value);
        }

        public FieldZoneViewModel? FieldZone
        {
            get => (FieldZoneViewModel?)GetValue(FieldZoneProperty);
            set => SetValue(FieldZoneProperty, value);
        }

        public ICommand UserAddedZoneCommand
        {
            get => (ICommand)GetValue(UserAddedZoneCommandProperty);
            set => SetValue(UserAddedZoneCommandProperty, value);
        }

        public ICommand ZoneDoubleClickCommand
        {
            get => (ICommand)GetValue(ZoneDoubleClickCommandProperty);
            set => SetValue(ZoneDoubleClickCommandProperty, value);
        }

        /// <summary>
        /// To be overridden by inheriting handlers towards functionality when
        /// the overlay handler is attached to the XImageDisplay control.
        /// </summary>
        protected override void OnAttach(ImageXView ixview, byte[] annotation_data)
        {
            // Annotations are drawn on the view's own window handle. The layers are cleared first
            // so that a re-attach starts with this one layer only.
            _notateXpress.ClientWindow = ixview.Handle;
            _notateXpress.Layers.Clear();

            _layer = new Layer();

            // turn on the layer and set visible so annotations will show
            _layer.Active = true;
            _layer.Visible = true;

            // the layer toolbar needs to be disabled for our use
            _layer.Toolbar.Enabled = false;

            // attach the layer as the ONLY LAYER on the notate xpress object
            _notateXpress.Layers.Add(_layer);

            // set the defaults of the layer for the rectangle tool
            _layer.Toolbar.RectangleToolbarDefaults.BackStyle = BackStyle.Transparent;
            _layer.Toolbar.RectangleToolbarDefaults.Moveable = true;
            _layer.Toolbar.RectangleToolbarDefaults.PenColor = Color.Blue;
            _layer.Toolbar.RectangleToolbarDefaults.PenWidth = 5;
            _layer.Toolbar.RectangleToolbarDefaults.Sizeable = true;

            // Draws the current zone before the AnnotationAdded handler is subscribed, and
            // ResetZoneElement also sets the sync flag, so this initial rectangle is not taken as
            // a user drawing.
            ResetZoneElement();
            SelectTool();

            _notateXpress.AnnotationAdded += NotateXpress_AnnotationAdded;
            _notateXpress.AnnotationMoved += NotateXpress_AnnotationMoved;

            _imageXView = ixview;
            _mouseMessageFilter.MouseDoubleClick += MouseMessageFilter_MouseDoubleClick;
            // The filter sees mouse messages for every control in the application, and the handler
            // below narrows them to this view.
            Application.AddMessageFilter(_mouseMessageFilter);
        }

        /// <summary>
        /// To be overridden by inheriting handlers towards functionality when
        /// the overlay handler is detached from the XImageDisplay control.
        /// </summary>
        protected override void OnDetach()
        {
            // The filter is removed and unhooked before _imageXView is cleared, because the
            // double-click path dereferences that field.
            Application.RemoveMessageFilter(_mouseMessageFilter);
            _mouseMessageFilter.MouseDoubleClick -= MouseMessageFilter_MouseDoubleClick;
            _imageXView = null;

            // unsubscribe all events and clean up resources & state
            _notateXpress.AnnotationAdded -= NotateXpress_AnnotationAdded;
            _notateXpress.AnnotationMoved -= NotateXpress_AnnotationMoved;
            _notateXpress.Layers.Clear(); // remove all layers that may have had annotation state
            _notateXpress.ClientDisconnect(); // remove the client window from notate, this resets the calibration ect
        }

        private void OnToolEnabledChanged()
        {
            // Before OnAttach there is no layer to set a tool on, and OnAttach calls SelectTool
            // itself.
            if (IsAttached)
            {
                SelectTool();
            }
        }

        private void OnFieldZoneChanged(FieldZoneViewModel? old_value, FieldZoneViewModel? new_value)
        {
            // we will ignore same object
            if (!ReferenceEquals(old_value, new_value))
            {
                // Skipped while this class is the one assigning FieldZone, because the layer
                // already shows the rectangle the user drew or moved.
                if (IsAttached && !_isSyncingProperties)
                {
                    ResetZoneElement();
                }
            }
        }

        private void ResetZoneElement()
        {
            _isSyncingProperties = true;
            try
            {
                // Clearing before adding means the layer holds at most one rectangle after this
                // method.
                _layer.Elements.Clear();

                if (FieldZone != null)
                {
                    if (!FieldZone.Area.IsEmpty)
                    {
                        // PageNumber is one-based and ViewedPageIndex is zero-based. With
                        // ViewedPageIndex 2, only a zone on page 3 is drawn, and a zone on any
                        // other page leaves the layer empty.
                        if (this.FieldZone.PageNumber == ViewedPageIndex + 1)
                        {
                            // Uses the same style as the rectangle tool defaults set in OnAttach,
                            // so restored zones look like drawn ones.
                            var rectangle = new RectangleTool
                            {
                                BackStyle = BackStyle.Transparent,
                                BoundingRectangle = FieldZone.Area,
                                Moveable = true,
                                PenColor = Color.Blue,
                                PenWidth = 5,
                                Sizeable = true
                            };
                            _layer.Elements.Add(rectangle);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                _isSyncingProperties = false;
            }
        }

        private void SelectTool()
        {
            if (ToolEnabled)
            {
                _layer.Toolbar.Selected = AnnotationTool.RectangleTool;
            }
            else
            {
                _layer.Toolbar.Selected = AnnotationTool.PointerTool;
            }
        }

        private void NotateXpress_AnnotationAdded(object sender, AnnotationAddedEventArgs e)
        {
            if (!_isSyncingProperties)
            {
                OnUserAddedAnnotation(e);
            }
        }

        private void OnUserAddedAnnotation(AnnotationAddedEventArgs e)
        {
            _isSyncingProperties = true;
            try
            {
                // When a zone already exists, drawing a new one leaves two elements. RemoveAt(0)
                // drops the one at index 0, so a count of 2 becomes 1.
                if (_layer.Elements.Count > 1)
                {
                    _layer.Elements.RemoveAt(0);
                }

                // The zone is recorded on the page currently viewed, so ViewedPageIndex 0 gives
                // PageNumber 1. The sync flag keeps the property callback from clearing and
                // redrawing the layer.
                FieldZone = new FieldZoneViewModel { PageNumber = ViewedPageIndex + 1, Area = e.Element.BoundingRectangle };

                if (UserAddedZoneCommand != null && UserAddedZoneCommand.CanExecute(null))
                {
                    UserAddedZoneCommand.Execute(null);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                _isSyncingProperties = false;
            }
        }

        private void NotateXpress_AnnotationMoved(object sender, AnnotationMovedEventArgs e)
        {
            if (!_isSyncingProperties)
            {
                OnUserMovedAnnotation(e);
            }
        }

        private void OnUserMovedAnnotation(AnnotationMovedEventArgs e)
        {
            UpdateFieldZoneWithElement(e.Element);
        }

        /// <summary>
        /// Updates the field zone property with the provided element.
        /// </summary>
        private void UpdateFieldZoneWithElement(Element element)
        {
            // Restores the previous flag value instead of false, so a call made while another step
            // already holds the flag does not release it early.
            bool before = _isSyncingProperties;
            _isSyncingProperties = true;
            try
            {
                FieldZone = new FieldZoneViewModel { PageNumber = ViewedPageIndex + 1, Area = element.BoundingRectangle };
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                _isSyncingProperties = before;
            }
        }

        private void MouseMessageFilter_MouseDoubleClick(object? sender, MouseEventArgs e, out bool handled)
        {
            handled = false;

            try
            {
                // Compares window handles so that double-clicks on other controls in the
                // application are ignored.
                if (sender is Control control)
                {
                    // We want to avoid responding to any control that isn't this control
                    if (control.Handle == _imageXView.Handle)
                    {
                        OnImageXViewMouseDoubleClick(sender, e);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void OnImageXViewMouseDoubleClick(object? sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // e.Location goes through PointToClient, so it is treated as screen
                    // coordinates, then translated into image pixels and truncated. For example,
                    // an image point of (120.7, 45.2) becomes (120, 45).
                    var client = _imageXView.PointToClient(e.Location);
                    var point = Point.Truncate(_imageXView.Translate(new PointF(client.X, client.Y), TranslateType.ControlPointToImagePoint));
                    var element = FindDoubleClickedElement(point);

                    if (element != null)
                    {
                        OnElementDoubleClick(element);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Returns the first visible element in a visible layer whose bounding rectangle contains
        /// the image point, or null when the point is outside every zone.
        /// </summary>
        private Element? FindDoubleClickedElement(Point point)
        {
            foreach (Layer layer in _notateXpress.Layers)
            {
                if (layer.Visible)
                {
                    foreach (Element element in layer.Elements)
                    {
                        if (element.Visible)
                        {
                            var bounds = element.BoundingRectangle;
                            if (bounds.Contains(point))
                            {
                                return element;
                            }
                        }
                    }
                }
            }

            return null;
        }

        private void OnElementDoubleClick(Element element)
        {
            try
            {
                if (ZoneDoubleClickCommand != null && ZoneDoubleClickCommand.CanExecute(null))
                {
                    // FieldZone is set from the clicked element before the command runs, so the
                    // command sees that zone's page and area. Nothing happens when the command is
                    // missing or cannot execute.
                    UpdateFieldZoneWithElement(element);
                    ZoneDoubleClickCommand.Execute(null);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private static void OnToolEnabledChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as KfiZoneOverlayHandler)?.OnToolEnabledChanged();
        }

        private static void OnFieldZoneChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as KfiZoneOverlayHandler)?.OnFieldZoneChanged((FieldZoneViewModel?)e.OldValue, (FieldZoneViewModel?)e.NewValue);
        }

        /// <summary>
        /// Repeated calls do nothing once _isDisposed is set. NotateXpress is released only on the
        /// disposing path, and the public Dispose uses that path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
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
            Dispose(disposing: true);
        }
    }
}
