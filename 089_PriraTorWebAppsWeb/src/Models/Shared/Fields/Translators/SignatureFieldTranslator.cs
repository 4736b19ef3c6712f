/*
 * Turns a posted signature, given as a PNG data URL, into a temporary file and returns both the
 * file path and the original data URL. An empty value gives a result with neither set. A value
 * without the PNG base64 header throws. File access goes through the injected IFileSystem.
 */
using System;
using System.IO;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Serilog;
using System.Linq;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    class SignatureFieldTranslator : MvcFieldValueTranslator<SignatureField>
    {
        private readonly ILogger _logger;
        private readonly IFileSystem _filesystem;

        public SignatureFieldTranslator(ILogger logger, IFileSystem filesystem)
        {
            _logger = logger;
            _filesystem = filesystem;
        }

        protected override IFieldResult<SignatureField> Translate(string[] values, SignatureField field)
        {
            // First throws on an empty array; any values after the first are ignored.
            var singleValue = values.First();

            // Check abnormal cases
            if (string.IsNullOrEmpty(singleValue))
            {
                return new SignatureFieldResult(field);
            }

            const string expectedHeader = "data:image/png;base64,";
            if (!singleValue.StartsWith(expectedHeader))
            {
                // The exception carries no message or field details.
                throw new Exception();
            }

            // Check normal cases
            var bytes = singleValue.Substring(expectedHeader.Length);

            // GetTempFileName creates the empty file, and FileMode.Truncate can only open a file
            // that already exists.
            var file = _filesystem.Path.GetTempFileName();
            using (var fileStream = _filesystem.FileStream.Create(file, FileMode.Truncate))
            {
                // Convert.FromBase64String throws FormatException on an invalid payload.
                using (var memoryStream = new MemoryStream(Convert.FromBase64String(bytes)))
                {
                    memoryStream.CopyTo(fileStream);
                }
            }

            return new SignatureFieldResult(field) { Path = file, DataUrl = singleValue };
        }
    }
}
