/*
 * Lets the user mark OCR zones by dragging rectangles over one page of an image file. SelectZones
 * loads the page into the picture box and shows the dialog modally. The mouse handlers build each
 * zone in picture-box client coordinates into _zones, and Paint draws them. Only on OK are the
 * zones mapped through ImageLayout and ToImage into image pixels.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Extensions.Logging;
using PriraTor.Desktop.UI.WinForms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Recognition.Text.UI.WinForms
{
    /// <summary>
    /// The OCR zone selection dialog in its plainest form: the page image scaled to fit, zones drawn by dragging,
    /// and OCR Zones (carry on with the zones drawn), Clear and Abort buttons.
    /// </summary>
    internal sealed class OcrZoneSelection_Form : FenveTia
    {
        /// <summary>
        /// Zoom scales the page to fit and centres it, and ImageLayout repeats that arithmetic to
        /// map zones back.
        /// </summary>
        private readonly PictureBox Page_PictureBox = new() { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.LightGray };
        /// <summary>
        /// Right-to-left flow puts the first button added at the far right: OCR Zones, then Abort,
        /// then Clear.
        /// </summary>
        private readonly FlowLayoutPanel Buttons_FlowLayoutPanel = new() { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
        private readonly Button Ocr_Button = new() { Text = "&OCR Zones", AutoSize = true, DialogResult = DialogResult.OK };
        private readonly Button Abort_Button = new() { Text = "&Abort", AutoSize = true, DialogResult = DialogResult.Abort };
        private readonly Button Clear_Button = new() { Text = "&Clear", AutoSize = true };

        private readonly List<Rectangle> _zones = new();
        /// <summary>
        /// Set by a left-button press and null when no drag is under way.
        /// </summary>
        private Point? _dragStart;
        private Rectangle _dragRectangle;

        public OcrZoneSelection_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            Text = "Select OCR Zones";
            Size = new Size(800, 900);
            Buttons_FlowLayoutPanel.Controls.AddRange([Ocr_Button, Abort_Button, Clear_Button]);
            Controls.Add(Page_PictureBox);
            Controls.Add(Buttons_FlowLayoutPanel);
            AcceptButton = Ocr_Button;
            CancelButton = Abort_Button;
            // Clear has no dialog result, so it empties the zones and the dialog stays open.
            Clear_Button.Click += (_, _) => { _zones.Clear(); Page_PictureBox.Invalidate(); };
            Page_PictureBox.MouseDown += Page_PictureBox_MouseDown;
            Page_PictureBox.MouseMove += Page_PictureBox_MouseMove;
            Page_PictureBox.MouseUp += Page_PictureBox_MouseUp;
            Page_PictureBox.Paint += Page_PictureBox_Paint;
        }

        /// <summary>
        /// Shows the page and returns the zones drawn, in the image's pixels; aborted is true when the user chose Abort
        /// (or closed the dialog).
        /// </summary>
        public List<Rectangle> SelectZones(IWin32Window? owner, string image_path, int page_number, out bool aborted)
        {
            using (var image = Image.FromFile(image_path))
            {
                // page_number is 1-based, so page 3 selects frame 2. Page 1, 0, or a page past the
                // last frame leaves the first frame shown.
                if (image.GetFrameCount(FrameDimension.Page) >= page_number && page_number > 1)
                {
                    image.SelectActiveFrame(FrameDimension.Page, page_number - 1);
                }
                // The copy lets the file image be disposed at once, and the copy itself is freed
                // in Dispose.
                Page_PictureBox.Image = new Bitmap(image);
            }
            Text = $"Select OCR Zones - {Path.GetFileName(image_path)}, page {page_number}";
            // When the owner is missing or has no window handle, the dialog is shown without an
            // owner.
            var result = owner is null || owner.Handle == IntPtr.Zero ? ShowDialog() : ShowDialog(owner);
            aborted = result != DialogResult.OK;
            // Zones that lie wholly in the grey margin clip to nothing and are dropped.
            return aborted ? new List<Rectangle>() : _zones.Select(ToImage).Where(zone => zone.Width > 0 && zone.Height > 0).ToList();
        }

        // The shown image's place in the picture box (zoom keeps its proportions and centres it).
        private (float scale, PointF offset) ImageLayout()
        {
            var image = Page_PictureBox.Image;
            // The smaller ratio fits the whole image: a 1000 by 2000 image in a 500 by 800 box
            // gives min(0.5, 0.4) = 0.4 and is shown 400 by 800.
            var scale = Math.Min((float)Page_PictureBox.ClientSize.Width / image.Width, (float)Page_PictureBox.ClientSize.Height / image.Height);
            // The spare space is split evenly, here (500 - 400) / 2 = 50 across and 0 down.
            return (scale, new PointF((Page_PictureBox.ClientSize.Width - image.Width * scale) / 2, (Page_PictureBox.ClientSize.Height - image.Height * scale) / 2));
        }

        private Rectangle ToImage(Rectangle on_screen)
        {
            var (scale, offset) = ImageLayout();
            // With scale 0.4 and offset (50, 0), a zone at (150, 100) sized 40 by 20 maps to (250,
            // 250) sized 100 by 50.
            var zone = Rectangle.Round(new RectangleF((on_screen.X - offset.X) / scale, (on_screen.Y - offset.Y) / scale, on_screen.Width / scale, on_screen.Height / scale));
            // Parts drawn outside the image are clipped off.
            return Rectangle.Intersect(zone, new Rectangle(Point.Empty, Page_PictureBox.Image.Size));
        }

        private void Page_PictureBox_MouseDown(object? sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _dragStart = e.Location;
                _dragRectangle = Rectangle.Empty;
            }
        }

        private void Page_PictureBox_MouseMove(object? sender, MouseEventArgs e)
        {
            if (_dragStart is { } start)
            {
                // Taking the min and max of each axis gives a positive size whichever way the
                // mouse moves from the start.
                _dragRectangle = Rectangle.FromLTRB(Math.Min(start.X, e.X), Math.Min(start.Y, e.Y), Math.Max(start.X, e.X), Math.Max(start.Y, e.Y));
                Page_PictureBox.Invalidate();
            }
        }

        private void Page_PictureBox_MouseUp(object? sender, MouseEventArgs e)
        {
            // A drag of 2 pixels or less either way, such as a plain click, adds no zone.
            if (_dragStart is not null && _dragRectangle.Width > 2 && _dragRectangle.Height > 2)
            {
                _zones.Add(_dragRectangle);
            }
            // Releasing any button ends the drag.
            _dragStart = null;
            _dragRectangle = Rectangle.Empty;
            Page_PictureBox.Invalidate();
        }

        private void Page_PictureBox_Paint(object? sender, PaintEventArgs e)
        {
            using var pen = new Pen(Color.Red, 2);
            // The zone being dragged is drawn along with the stored ones; it is empty until the
            // first move and is skipped until then.
            foreach (var zone in _zones.Append(_dragRectangle).Where(zone => !zone.IsEmpty))
            {
                e.Graphics.DrawRectangle(pen, zone);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Page_PictureBox.Image?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
