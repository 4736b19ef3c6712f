/*
 * Carries the parsed generatessl switch values into GenerateSslCertCommand.Execute; each property
 * stays null when its switch was not given.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace PriraTor.AuthorityServer.Options
{
    internal class GenerateSslCertificateOptions
    {
        public string SubjectName { get; set; }

        public List<string> SubjectAlternativeNames { get; set; }

        public string Password { get; set; }

        public string OutputFolder { get; set; }

        public string FileName { get; set; }

        public DateTime? ExpiryDate { get; set; }
    }
}
