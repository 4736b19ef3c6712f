// The upload commands' input and output (namespaces PriraTor.IntegrationServices.Commands[.Input|.Output], which the
// shipped files use and do not hold); written from their callers (UploadCommandProcess, the upload commands and
// IntegrationUtils). They cross to the command process as JSON files; the values of password settings cross it
// protected for the current Windows user (DPAPI), so they are never written to disk in clear.
using System.Security.Cryptography;
using System.Text;
using PriraTor.IntegrationServices.Contracts.V1.Models;
using PriraTor.IntegrationServices.Contracts.V1.Models.Types;

namespace PriraTor.IntegrationServices.Commands
{
    /// <summary>
    /// T is the implementing type itself, so each conversion returns the same kind of object, ready
    /// to be written to or read from JSON.
    /// </summary>
    public interface ICommandInputOutput<T>
    {
        /// <summary>A copy whose password values are protected.</summary>
        T EncryptPasswords();

        /// <summary>A copy whose password values are readable again.</summary>
        T DecryptPasswords();
    }

    internal static class PasswordSettings
    {
        /// <summary>
        /// Converts only Password-editor settings with a non-empty value; every other setting is
        /// passed through as the same instance. Null in gives null out, and the result is always a
        /// new list.
        /// </summary>
        public static List<Setting>? Protect(IEnumerable<Setting>? settings, bool encrypt)
        {
            return settings?.Select(s => s.SettingEditor == SettingEditors.Password && !string.IsNullOrEmpty(s.Value)
                                        ? Copy(s, encrypt ? Encrypt(s.Value) : Decrypt(s.Value))
                                        : s).ToList();
        }

        /// <summary>
        /// A new Setting carries the changed value, so the caller's original settings keep theirs.
        /// </summary>
        private static Setting Copy(Setting s, string value) => new()
        {
            Id = s.Id, DisplayName = s.DisplayName, Tooltip = s.Tooltip, SettingEditor = s.SettingEditor,
            TextBoxValidation = s.TextBoxValidation, LookupValues = s.LookupValues, CheckedValue = s.CheckedValue,
            UncheckedValue = s.UncheckedValue, DefaultValue = s.DefaultValue, Value = value,
        };

#pragma warning disable CA1416 // DPAPI: the upload command process runs on Windows.
        /// <summary>
        /// The UTF-8 bytes are protected for the current Windows user with no extra entropy, then
        /// Base64-encoded so they fit in JSON text.
        /// </summary>
        private static string Encrypt(string value) =>
            Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser));

        /// <summary>
        /// The reverse of Encrypt. It throws on text that is not Base64 or that was not protected
        /// by this user.
        /// </summary>
        private static string Decrypt(string value) =>
            Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser));
#pragma warning restore CA1416
    }
}

namespace PriraTor.IntegrationServices.Commands.Input
{
    public class UpdatePropertiesCommandInput : ICommandInputOutput<UpdatePropertiesCommandInput>
    {
        public IEnumerable<Setting>? ConnectionSettings { get; set; }
        public IEnumerable<Setting>? UploadSettings { get; set; }
        public IEnumerable<UploadField>? BuiltinFields { get; set; }
        public IEnumerable<UploadField>? CustomFields { get; set; }

        /// <summary>Asks the integration for its custom fields too.</summary>
        public bool GetCustomUploadFields { get; set; }

        /// <summary>
        /// Both return a new object, and the original is left unchanged.
        /// </summary>
        public UpdatePropertiesCommandInput EncryptPasswords() => With(true);
        public UpdatePropertiesCommandInput DecryptPasswords() => With(false);

        /// <summary>
        /// Only the two settings lists are converted; the field lists are shared with the original
        /// by reference.
        /// </summary>
        private UpdatePropertiesCommandInput With(bool encrypt) => new()
        {
            ConnectionSettings = PasswordSettings.Protect(ConnectionSettings, encrypt),
            UploadSettings = PasswordSettings.Protect(UploadSettings, encrypt),
            BuiltinFields = BuiltinFields,
            CustomFields = CustomFields,
            GetCustomUploadFields = GetCustomUploadFields,
        };
    }

    public class UploadDocumentCommandInput : ICommandInputOutput<UploadDocumentCommandInput>
    {
        public string DocumentPath { get; set; } = string.Empty;
        public string IndexPath { get; set; } = string.Empty;
        public IEnumerable<Setting>? ConnectionSettings { get; set; }
        public IEnumerable<Setting>? UploadSettings { get; set; }
        public IEnumerable<UploadField>? BuiltinFields { get; set; }
        public IEnumerable<UploadField>? CustomFields { get; set; }

        public UploadDocumentCommandInput EncryptPasswords() => With(true);
        public UploadDocumentCommandInput DecryptPasswords() => With(false);

        /// <summary>
        /// The paths copy across as they are; only the settings lists are converted.
        /// </summary>
        private UploadDocumentCommandInput With(bool encrypt) => new()
        {
            DocumentPath = DocumentPath,
            IndexPath = IndexPath,
            ConnectionSettings = PasswordSettings.Protect(ConnectionSettings, encrypt),
            UploadSettings = PasswordSettings.Protect(UploadSettings, encrypt),
            BuiltinFields = BuiltinFields,
            CustomFields = CustomFields,
        };
    }
}

namespace PriraTor.IntegrationServices.Commands.Output
{
    /// <summary>
    /// Only UploadSettings can hold password values here, so it is the one list converted.
    /// </summary>
    public class UpdatePropertiesCommandOutput : ICommandInputOutput<UpdatePropertiesCommandOutput>
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
        public IEnumerable<Setting>? UploadSettings { get; set; }
        public IEnumerable<UploadField>? BuiltinFields { get; set; }
        public IEnumerable<UploadField>? CustomFields { get; set; }
        public IEnumerable<string>? FieldTypes { get; set; }
        public bool AllowUserToAddFields { get; set; }

        /// <summary>
        /// Makes a failed output with Success false and the given message; all lists stay null.
        /// </summary>
        public static UpdatePropertiesCommandOutput Failed(string error_message) => new() { Success = false, ErrorMessage = error_message };

        public UpdatePropertiesCommandOutput EncryptPasswords() => With(true);
        public UpdatePropertiesCommandOutput DecryptPasswords() => With(false);

        private UpdatePropertiesCommandOutput With(bool encrypt) => new()
        {
            Success = Success,
            ErrorMessage = ErrorMessage,
            UploadSettings = PasswordSettings.Protect(UploadSettings, encrypt),
            BuiltinFields = BuiltinFields,
            CustomFields = CustomFields,
            FieldTypes = FieldTypes,
            AllowUserToAddFields = AllowUserToAddFields,
        };
    }

    public class UploadDocumentCommandOutput : ICommandInputOutput<UploadDocumentCommandOutput>
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
        /// <summary>
        /// Starts empty, so a failed output still serializes with a list.
        /// </summary>
        public IEnumerable<DocumentReference> DocumentReferences { get; set; } = [];

        public static UploadDocumentCommandOutput Failed(string error_message) => new() { Success = false, ErrorMessage = error_message };

        public static UploadDocumentCommandOutput Succeeded(IEnumerable<DocumentReference> document_references) =>
            new() { Success = true, DocumentReferences = document_references.ToList() };

        /// <summary>
        /// Holds no settings, so both conversions return this same instance.
        /// </summary>
        public UploadDocumentCommandOutput EncryptPasswords() => this;
        public UploadDocumentCommandOutput DecryptPasswords() => this;
    }
}
