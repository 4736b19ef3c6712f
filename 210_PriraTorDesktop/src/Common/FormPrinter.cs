/*
 * Captures the visible client area of a Windows Forms form and prints it as one scaled image.
 * Print copies the pixels with the GDI BitBlt call into a bitmap, saves it as a temporary JPEG and
 * opens it for reading. StartPrint keeps that stream in _streamToPrint, then shows a print dialog.
 * If the chosen printer passes the WMI check in IsPrinterOnline, it prints, and PrintPage reads
 * the image back from the stream. Failures come back as a message string, and PrintForm shows that
 * message to the user.
 */
using PriraTor.Desktop.Logging;
using PriraTor.Core.IO;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Common
{
    /// <summary>
    /// Class that prints a given form.
    /// </summary>
    class FormPrinter
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Shared between StartPrint and PrintPage, because the PrintPage event handler has no
        /// other way to reach the stream; it must be set before pd.Print raises the event.
        /// </summary>
        private Stream _streamToPrint = null;

        /// <summary>
        /// Constructor that takes in the logger
        /// </summary>
        public FormPrinter(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Declaration of the native API to copy from screen
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        private static extern bool BitBlt(IntPtr hdcDest,
          int nXDest, int nYDest, int nWidth, int nHeight,
          IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        /// <summary>
        /// Print this Form from the user
        /// </summary>
        internal bool Print(System.Windows.Forms.Form form, out string error_message)
        {
            try
            {
                var temp_image_file = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("jpg", _logger);
                // An empty message means success; StartPrint only appends to it, so it must start
                // empty here.
                error_message = String.Empty;

                using (var graphics = form.CreateGraphics())
                {
                    // The bitmap matches the client area, so an 800x600 client area gives an
                    // 800x600 image.
                    var image = new Bitmap(form.ClientRectangle.Width, form.ClientRectangle.Height, graphics);
                    try
                    {
                        using (var memory_graphics = Graphics.FromImage(image))
                        {
                            var screen_hdc = graphics.GetHdc();
                            var memory_hdc = memory_graphics.GetHdc();
                            BitBlt(memory_hdc, 0, 0, form.ClientRectangle.Width,
                                form.ClientRectangle.Height, screen_hdc, 0, 0, (int)System.Drawing.CopyPixelOperation.SourceCopy);
                            // Both device contexts are released before image.Save, because the
                            // bitmap cannot be used through GDI+ while its HDC is held.
                            graphics.ReleaseHdc(screen_hdc);
                            memory_graphics.ReleaseHdc(memory_hdc);
                            image.Save(temp_image_file, System.Drawing.Imaging.ImageFormat.Jpeg);

                            // The file is reopened read-only and stays open until StartPrint
                            // returns; PrintDocument.Print runs synchronously, so printing is done
                            // by then.
                            using (FileStream stream_to_print = new FileStream(temp_image_file, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                            {
                                this.StartPrint(stream_to_print, ref error_message);
                            }

                            // Deletion comes after the using block has closed the stream, which
                            // would otherwise keep the file locked.
                            if (File.Exists(temp_image_file)) File.Delete(temp_image_file);
                            // Cancelling the dialog leaves the message empty, so a cancel also
                            // returns true.
                            return String.IsNullOrEmpty(error_message);
                        }
                    }
                    finally
                    {
                        image?.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including "No printers were found" from IsPrinterOnline, becomes
                // the message and a false result.
                error_message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Method to print this image
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            // HasMorePages is left false, so this handler runs once and exactly one page prints.
            Image image = Image.FromStream(_streamToPrint);

            // Adjust image so it fits on the page...
            int x = e.MarginBounds.X;
            int y = e.MarginBounds.Y;
            int width = image.Width;
            int height = image.Height;

            // Whichever side overflows the margins proportionally more sets the scale. For an
            // 800x600 image and 650x900 margins, 1.23 > 0.67, so width becomes 650 and height
            // 600*650/800 = 487.
            if (((float)width / e.MarginBounds.Width) > ((float)height / e.MarginBounds.Height))
            {
                width = e.MarginBounds.Width;
                height = (image.Height * e.MarginBounds.Width) / image.Width;
            }
            else
            {
                height = e.MarginBounds.Height;
                width = (image.Width * e.MarginBounds.Height) / image.Height;
            }

            //Comment: Image seems to be too large - resize to half
            height = height / 2;
            // Continuing the example, the drawn size becomes 325x243.
            width = width / 2;
            var destRect = new Rectangle(x, y, width, height);
            // The whole source image is scaled into destRect, anchored at the top-left margin
            // corner.
            e.Graphics?.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Actual method to print the form
        /// </summary>
        private void StartPrint(Stream stream_to_print, ref string error_message)
        {
            // This must be set before pd.Print, because PrintPage reads from this field.
            _streamToPrint = stream_to_print;
            using (PrintDocument pd = new PrintDocument())
            {
                pd.PrintPage += new PrintPageEventHandler(this.PrintPage);

                // Open print dialog
                using (PrintDialog print_dialog = new PrintDialog())
                {
                    // AllowSomePages lets the user pick a page range in the dialog.
                    print_dialog.AllowSomePages = true;
                    print_dialog.ShowHelp = true;

                    // Add PrintDocument to PrintDialog
                    print_dialog.Document = pd;

                    // Present dialog if user clicks print button
                    if (print_dialog.ShowDialog() == DialogResult.OK)
                    {
                        // Only print if user doesn't cancel
                        bool online = IsPrinterOnline(pd.PrinterSettings.PrinterName);
                        // The WMI check runs only after the user confirms, against the printer
                        // chosen in the dialog.
                        if (online)
                        {
                            pd.Print();
                        }
                        else
                        {
                            // The text starts with a newline and is appended, so Print sees a
                            // non-empty message and returns false.
                            error_message += "\nThe specified printer '" + pd.PrinterSettings.PrinterName + "' is offline or invalid.";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to determine whether this printer is online
        /// </summary>
        public bool IsPrinterOnline(string printer_name)
        {
            bool is_printer_online = false;
            // Connects to the default WMI namespace on the local machine.
            System.Management.ManagementScope scope = new System.Management.ManagementScope(System.Management.ManagementPath.DefaultPath);
            scope.Connect();

            System.Management.SelectQuery printerquery = new System.Management.SelectQuery("select * from Win32_Printer");

            var printer_name_found = string.Empty;

            using (System.Management.ManagementClass mgmtclass = new System.Management.ManagementClass("Win32_Printer"))
            {
                using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(scope, printerquery))
                using (System.Management.ManagementObjectCollection pkgs = mgmtclass.GetInstances())
                {
                    //Comment: Iterate through all the instances
                    foreach (System.Management.ManagementObject printerInstance in pkgs)
                    {
                        if (printerInstance != null)
                        {
                            printer_name_found = printerInstance["Name"].ToString()?.ToLower() ?? string.Empty;
                            // Names are compared after lowercasing both sides, so the match
                            // ignores case. If several instances match, the last one decides the
                            // result. The printer counts as online unless WorkOffline is "true" or
                            // PrinterStatus equals 7.
                            if (printer_name_found.Equals(printer_name.ToLower()))
                            {
                                // Found the printer
                                is_printer_online = printerInstance["WorkOffline"].ToString().ToLower().Equals("true") ? false : !printerInstance["PrinterStatus"].Equals(7);
                            }
                        }
                        else
                        {
                            // This is thrown out of the loop and caught in Print, which turns it
                            // into the error message.
                            throw new Exception("No printers were found");
                        }
                    }
                }
            }

            // The result stays false when no instance name matches printer_name.
            return is_printer_online;
        }

        /// <summary>
        /// Factory method to print this form
        /// </summary>
        internal static bool PrintForm(System.Windows.Forms.Form form, ILogger logger)
        {
            // Each call gets its own instance, so _streamToPrint is never shared between print
            // jobs.
            var f = new FormPrinter(logger);
            string message;
            if (f.Print(form, out message)) return true;
            // Only failures reach the user; a successful or cancelled print returns true silently.
            LoggingNotification.LogWarningAndShowUser(
                "An error occurred while printing:\n" + message,
                "Error in Print");
            return false;
        }
    }
}
