/*
 * Walks the user through creating a self-signed PFX certificate. A save dialog picks the file,
 * then three input boxes collect the subject, semicolon-separated alternative names and an expiry
 * date, each prefilled with a default. The certificate is then created, exported and written on a
 * thread-pool task. Cancelling any dialog returns (false, empty string) without writing anything.
 * Exceptions, including a badly formatted date, are logged, shown to the user and also end in
 * (false, empty string); only a completed write returns true with the chosen path.
 */
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.WebServices.Utils.Http;
using Microsoft.Extensions.Logging;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using WinForms = System.Windows.Forms;

namespace PriraTor.Desktop.UI.Wpf.Options;

// Here, where this namespace's own WinForms (PriraTor.Desktop.UI.WinForms) would otherwise hide the alias above.
using WinForms = System.Windows.Forms;

internal class SelfSignedCertificateGenerator
{
    private readonly string _defaultDirectory;
    /// <summary>
    /// Owner window for the input boxes; the save dialog is shown without an explicit owner.
    /// </summary>
    private readonly System.Windows.Forms.IWin32Window _ownerWindow;
    private readonly ILogger _logger;

    public SelfSignedCertificateGenerator(
        string default_directory,
        System.Windows.Forms.IWin32Window owner_window,
        ILogger logger)
    {
        _defaultDirectory = default_directory;
        _ownerWindow = owner_window;
        _logger = logger;
    }

    public async Task<(bool success, string generated_file_path)> GenerateSelfSignedCertificate(
        string certificate_filename,
        string password)
    {
        string subject_name;
        DateTime expiry_date;
        string[] subject_alternative_names;
        string save_file_path;

        try
        {
            // Get the file path.
            using (var save_file_dialog = new WinForms.SaveFileDialog())
            {
                save_file_dialog.InitialDirectory = _defaultDirectory;
                save_file_dialog.FileName = certificate_filename;
                save_file_dialog.Title = "Generate Self-Signed Certiciate";
                save_file_dialog.Filter = "Certificate|*.pfx";
                save_file_dialog.FilterIndex = 0;

                var result_dialog = save_file_dialog.ShowDialog();
                // Any result other than OK, such as Cancel, ends the operation before anything is
                // created.
                if (result_dialog != WinForms.DialogResult.OK)
                {
                    return (false, string.Empty);
                }

                save_file_path =
                    save_file_dialog.FileName;
            }

            // Get the admin input.
            subject_name =
                "CN=" + System.Environment.MachineName;
            // Defaults offered in the input boxes are "CN=" plus the machine name as the subject,
            // the machine name as the only alternative name, and today plus two years written as
            // yyyy-MM-dd.
            string subject_alternative_names_string =
                System.Environment.MachineName ?? string.Empty;
            string expiry_date_string =
                DateTime.Today
                    .AddYears(2)
                    .ToString("yyyy-MM-dd");

            // Each InputBox edits its default through ref, so the variable afterwards holds
            // whatever text the user accepted.
            var input_subject_result =
                InputBox_Dialog.InputBox(
                    "Enter a Subject Name:",
                    "Subject Name",
                    ref subject_name,
                    _ownerWindow);
            if (input_subject_result != WinForms.DialogResult.OK)
            {
                return (false, string.Empty);
            }

            var input_subject_alternative_names_result =
                InputBox_Dialog.InputBox(
                    "Enter one or more Subject Alternative Names with semicolon delimiter:",
                    "Subject Alternative Names",
                    ref subject_alternative_names_string,
                    _ownerWindow);
            if (input_subject_alternative_names_result
                is not WinForms.DialogResult.OK)
            {
                return (false, string.Empty);
            }

            var input_expiry_result =
                InputBox_Dialog.InputBox(
                    "Enter an Expiry Date in format 'YYYY-MM-DD':",
                    "Expiry Date",
                    ref expiry_date_string,
                    _ownerWindow);
            if (input_expiry_result != WinForms.DialogResult.OK)
            {
                return (false, string.Empty);
            }

            // Empty entries are dropped but spaces are kept. 'host;;host.local;' gives ['host',
            // 'host.local'], while 'host; other' keeps ' other' with its leading space.
            subject_alternative_names =
                subject_alternative_names_string
                    .Split(';')
                    .Where(s => !string.IsNullOrEmpty(s))
                    .ToArray();
            // Throws FormatException for anything not in exact yyyy-MM-dd form, such as
            // '2030/01/05', and the catch below turns that into a reported failure.
            expiry_date = DateTime.ParseExact(
                expiry_date_string,
                "yyyy-MM-dd",
                CultureInfo.CurrentCulture);

            // Now we have all the data from the user, build the certificate.
            await Task.Run(() =>
            {
                // Runs on a thread-pool thread, so creation, export and the file write do not
                // block the thread that showed the dialogs. The method resumes only after the
                // write completes.
                _logger.LogInformation(
                    $"Generating self-signed certificate: " +
                    $"Subject='{subject_name}' " +
                    $"ExpiryDate='{expiry_date}'");

                // ParseExact gives expiry_date an unspecified kind, so ToUniversalTime treats it
                // as local midnight before converting.
                var certificate =
                    SslCertificate.CreateSelfSignedCertificate(
                        new CreateSslCertificateOptions(
                            subject_name,
                            subject_alternative_names,
                            expiry_date.ToUniversalTime(),
                            password));

                _logger.LogInformation(
                    "Exporting PFX to file '" + save_file_path + "'");

                // Exported with the same password given to the creation options, so that password
                // protects the PFX file.
                byte[] certificate_buffer =
                    certificate.Export(X509ContentType.Pfx, password);

                // WriteAllBytes overwrites any existing file at the chosen path.
                File.WriteAllBytes(
                    save_file_path,
                    certificate_buffer);
            });

            return (true, save_file_path);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            // A failure is both logged as an error above and reported to the user here. The method
            // then falls through to the (false, empty string) result.
            LoggingNotification.LogWarningAndShowUser(
                "Generate SSL certificate failed - " + ex.Message,
                "Create SSL Certificate Failed");
        }

        return (false, string.Empty);
    }
}
