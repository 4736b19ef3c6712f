using PriraTor.Collections;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Integrations.Plugins;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Plugins
{
    /// <summary>
    /// A runtime context container for cross system implementations of the IPlugins interfaces.
    /// For example, if we wanted to recycle the importer implementation more than once in a 
    /// multithreaded server/service.
    /// </summary>
    public sealed class PluginContext : IPluginContext
    {
        private readonly ICurrentUserQuery _currentUserQuery;
        private readonly ILogger _logger;

        public PluginContext(ICurrentUserQuery current_user_query, ILogger logger)
        {
            _currentUserQuery = current_user_query;
            _logger = logger;
        }

        /// <summary>
        /// The user the context acts for; the plug-in's settings resolve through it.
        /// </summary>
        internal ICurrentUserQuery CurrentUserQuery => _currentUserQuery;

        /// <summary>
        /// True while the plug-in is asked to validate a value rather than browse; it reads it as System\Global\IsValidationMode.
        /// </summary>
        public bool IsValidationMode { get; set; }

        /// <summary>
        /// The message a plug-in leaves for a value it finds invalid (System\Global\ValidationErrorMessage).
        /// </summary>
        public string ValidationErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// The job's file patterns to import and to delete after import (System\Job\ImportFileTypes, DeleteFileTypes).
        /// </summary>
        public string FilesToImport { get; set; } = string.Empty;

        public string FilesToDelete { get; set; } = string.Empty;

        public bool SuppressDialogs { get; set; }

        public IntPtr OwnerHwnd { get; set; }

        public required PlaceholderReplacer PlaceholderReplacer { get; set; }

        public List<string>? UserErrorMessages { get; set; }

        public required InvariantCaseInsensitiveDictionary<string> GlobalAdhocSettings { get; set; }

        public required InvariantCaseInsensitiveDictionary<string> LocalAdhocSettings { get; set; }

        public string GetFormattedMessage(string delimiter = " ", bool clear_messages = true)
        {
            string message = string.Empty;
            // A null list and an empty list both give an empty string.
            if (UserErrorMessages?.Any() == true)
            {
                message = string.Join(delimiter, UserErrorMessages);
            }
            if (clear_messages)
            {
                // The list is dropped rather than emptied, so a caller holding the old list keeps
                // its contents. A new list must be assigned before messages are added again.
                UserErrorMessages = null;
            }
            return message;
        }

        public string ReplacePlaceholders(string input_text, bool include_secure_placeholders)
        {
            // Text with no "<<" cannot hold a placeholder, so it is returned unchanged and the
            // replacer is never used.
            if (string.IsNullOrEmpty(input_text) || PlaceholderReplacer == null || !input_text.Contains( "<<"))
            {
                return input_text;
            }

            // Without secure placeholders, the shared replacer is used as is and is not modified.
            PlaceholderReplacer InstanceReplacer = PlaceholderReplacer;

            if ( include_secure_placeholders )
            {
                // if we need to clone the replacer, then we need to register
                // the new handler otherwise this will affect the live/passed in replacer
                var handler = new Placeholders.SecureSessionPlaceholderHandler(_currentUserQuery.CurrentUser);
                // Cloning keeps the secure handler scoped to this call. The current user is read
                // on every call, so a reused context reflects whoever is current at that moment.
                InstanceReplacer = InstanceReplacer.Clone().RegisterHandler(handler);
            }

            return InstanceReplacer.Replace( input_text );
        }

        public string GetGlobalAdhocSetting(string name, string default_value, bool is_encrypted, bool is_path)
        {
            // The caller's default is returned when the setting cannot be read. Decryption and
            // path handling follow the two flags.
            return ConfigHelper.GetSettingValue(GlobalAdhocSettings, name, default_value, is_encrypted, is_path, _logger);
        }

        public void SetGlobalAdhocSetting(string name, string new_value, bool is_encrypted, bool is_path)
        {
            // An empty default is passed because a set operation has no fallback value.
            ConfigHelper.SetSettingValue(GlobalAdhocSettings, name, string.Empty, is_encrypted, is_path, new_value, _logger);
        }

        public string GetLocalAdhocSetting(string name, string default_value, bool is_encrypted, bool is_path)
        {
            return ConfigHelper.GetSettingValue(LocalAdhocSettings, name, default_value, is_encrypted, is_path, _logger);
        }

        public void SetLocalAdhocSetting(string name, string new_value, bool is_encrypted, bool is_path)
        {
            // An empty default is passed because a set operation has no fallback value.
            ConfigHelper.SetSettingValue(LocalAdhocSettings, name, string.Empty, is_encrypted, is_path, new_value, _logger);
        }

        public PluginContext Clone()
        {
            // This is a shallow copy, so both contexts share the same settings dictionaries,
            // replacer and error list. A change made through one context is seen by the other.
            return (PluginContext)MemberwiseClone();
        }
    }
}
