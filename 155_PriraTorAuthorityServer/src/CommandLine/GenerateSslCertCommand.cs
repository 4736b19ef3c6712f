/*
 * Implements the generatessl verb. It declares its switches, turns the values the parser filled in
 * into a GenerateSslCertificateOptions, creates a self-signed certificate through
 * SelfSignedCertificateGenerator, and writes it as a PFX file. It then hands the file name and
 * password to SetSslCertificateCommand.SetCertificate. Argument values are read from the
 * ArgumentDetails properties, so Execute relies on parsing having already populated them. Without
 * --name the file is called Authority Server.pfx, and without --folder it goes to the certificate
 * folder from AppFolders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using PriraTor.AuthorityServer.CommandLine;
using PriraTor.AuthorityServer.Options;
using PriraTor.AuthorityServer.Security;
using PriraTor.Environment.CommandLine;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.CommandLine
{
    public class GenerateSslCertCommand : ICommand
    {
        private const string DEFAULT_CERTIFICATE_NAME = "Authority Server.pfx";

        public string VerbText => "generatessl";
        public string HelpDescription => "Creates a self signed SSL certificate";

        public ArgumentDetails SubjectName { get; }

        public ArgumentDetails SubjectAlternativeNames { get; }

        public ArgumentDetails Password { get; }

        public ArgumentDetails OutputFolder { get; }

        public ArgumentDetails FileName { get; }

        public ArgumentDetails Expiry { get; }

        /// <summary>
        /// Builds a new array on every read, listing the six arguments in a fixed order.
        /// </summary>
        public IList<ArgumentDetails> Arguments => new[] { SubjectName, SubjectAlternativeNames, Password, OutputFolder, FileName, Expiry };

        public GenerateSslCertCommand()
        {
            SubjectName = ArgumentBuilder.AddParameterSwitchExact(
                switch_text: "--subjectname",
                parameter_name: "subject name",
                help_description: "Subject name of the certificate (e.g. CN=localhost)",
                show_in_help: true,
                help_category: ""
                ).AndExact("-s");

            SubjectAlternativeNames = ArgumentBuilder.AddParameterSwitchExact(
                switch_text: "--subjectalternativenames",
                parameter_name: "subject alternative names",
                help_description: "Alternative subject names of the certificate",
                show_in_help: true,
                help_category: ""
                ).AndExact("-a");

            // Set after construction because AddParameterSwitchExact leaves both counts at zero;
            // this argument takes one or more names, each later added to the certificate as a DNS
            // name.
            SubjectAlternativeNames.MinParameters = 1;
            SubjectAlternativeNames.MaxParameters = -1;

            Password = ArgumentBuilder.AddParameterSwitchExact(
                switch_text: "--password",
                parameter_name: "host name",
                help_description: "Password to apply to the produced PFX file",
                show_in_help: true,
                help_category: ""
                ).AndExact("-p");

            OutputFolder = ArgumentBuilder.AddParameterSwitchExact(
                switch_text: "--folder",
                parameter_name: "host name",
                help_description: "Folder to hold the PFX file",
                show_in_help: true,
                help_category: ""
                ).AndExact("-f");

            FileName = ArgumentBuilder.AddParameterSwitchExact(
                switch_text: "--name",
                parameter_name: "host name",
                help_description: "Name of the PFX file",
                show_in_help: true,
                help_category: ""
                ).AndExact("-n");

            Expiry = ArgumentBuilder.AddParameterSwitchExact(
                switch_text: "--expiry",
                parameter_name: "host name",
                help_description: "Expiry date of the PFX file. Should be in the format of YYYY-MM-DD",
                show_in_help: true,
                help_category: ""
                ).AndExact("-e");
        }

        /// <summary>
        /// Copies provided values into the options, taking the first value for single-value
        /// switches and the whole list for subject alternative names; anything not provided stays
        /// null.
        /// </summary>
        private GenerateSslCertificateOptions GetOptions()
        {
            GenerateSslCertificateOptions options = new GenerateSslCertificateOptions
            {
                SubjectName = SubjectName.Provided ? SubjectName.Values[0] : null,
                SubjectAlternativeNames = SubjectAlternativeNames.Provided ? SubjectAlternativeNames.Values : null,
                Password = Password.Provided ? Password.Values[0] : null,
                OutputFolder = OutputFolder.Provided ? OutputFolder.Values[0] : null,
                FileName = FileName.Provided ? FileName.Values[0] : null
            };

            if (Expiry.Provided)
            {
                // The format needs a four-digit year and a two-digit month and day, so
                // "2030-01-15" parses to local midnight on that date, while "2030-1-15" fails and
                // throws.
                if (DateTime.TryParseExact(
                    Expiry.Values[0],
                    "yyyy'-'MM'-'dd",
                    provider: CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeLocal,
                    out DateTime expiry_date))
                {
                    options.ExpiryDate = expiry_date;
                }
                else
                {
                    throw new Exception("Expiry is not a valid date: Value='" + Expiry.Values[0] + "'");
                }
            }

            return options;
        }

        public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
        {
            var logger = logger_factory.CreateLogger<GenerateSslCertCommand>();

            // GetOptions runs before the try block, so an invalid expiry throws out of Execute
            // rather than being logged and returning false.
            GenerateSslCertificateOptions options = GetOptions();
            logger.LogInformation("Generating SSL Certificate");
            try
            {
                string file_name = DEFAULT_CERTIFICATE_NAME;

                if (!string.IsNullOrEmpty(options.FileName))
                {
                    file_name = options.FileName;
                }

                string output_folder = new AppFolders(context: context, context.Settings).CertificateFolderPath;

                if (!string.IsNullOrEmpty(options.OutputFolder))
                {
                    // A custom folder is created when missing; Directory.CreateDirectory also
                    // creates any missing parent folders.
                    if (Directory.Exists(options.OutputFolder) == false)
                    {
                        Directory.CreateDirectory(options.OutputFolder);
                    }
                    output_folder = options.OutputFolder;
                }

                string output_file = Path.Combine(output_folder, file_name);

                // The default expiry is two years from today's local date. Either way the value is
                // converted to UTC, so local midnight at UTC+2 becomes 22:00 UTC on the previous
                // day.
                DateTime expiry_date = options.ExpiryDate ?? DateTime.Today.AddYears(2);
                var create_options = new CreateSelfSignedCertificateOptions
                {
                    SubjectName = options.SubjectName,
                    SubjectAlternativeNames = options.SubjectAlternativeNames?.ToArray(),
                    ExpiryDateUtc = expiry_date.ToUniversalTime(),
                    Password = options.Password,
                };

                // The certificate is disposed after export. Only the PFX bytes, protected with the
                // same password, reach disk, and WriteAllBytes overwrites any existing file of
                // that name.
                using (X509Certificate2 cert = SelfSignedCertificateGenerator.Create(create_options, logger))
                {
                    byte[] cert_bytes = cert.Export(X509ContentType.Pfx, options.Password);
                    File.WriteAllBytes(output_file, cert_bytes);
                }

                logger.LogInformation("SSL Certificate generated");

                // The overall result is whatever SetCertificate returns, with only the file name
                // and password passed on.
                return SetSslCertificateCommand.SetCertificate(context: context, logger_factory, new SetSslCertificateOptions
                {
                    CertificateName = file_name,
                    Password = options.Password
                });
            }
            catch (Exception e)
            {
                // Any failure while creating, writing or applying the certificate is logged and
                // reported as false.
                logger.LogError(e, e.Message);
                return false;
            }
        }
    }
}
