using System;
using System.Diagnostics.CodeAnalysis;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// Bit flags: All is 0x07, the union of the three dialog kinds, so a new kind must also be
    /// added to All.
    /// </summary>
    [Flags]
    public enum DialogFilter
    {
        None           = 0x00,
        SevereErrors   = 0x01,
        UserWarnings   = 0x02,
        UserPrompts    = 0x04,
        All            = 0x07,
        // Names Core (110) uses; new members.
        Default = 8,
        Dialog = 16,
        MessageBox = 32,
        Operate = 64,
        // The name the host (222) uses for UserWarnings.
        UserFeedback = UserWarnings,
        // The name the shared connector UI (241) tests for the prompts it may show.
        NoPrompts = UserPrompts,
        // The Objective WebTalk Plus connector (156): a sign-in prompt is a user prompt.
        UserCredentials = UserPrompts,
        // The name the desktop client (210) uses when it hands every filter on.
        AllPages = All,
        Any = All,
        AnyFile = All,
        // The desktop client's job output hands on errors and warnings, with no prompts.
        Basic = SevereErrors | UserWarnings,
    }

    public interface IContext : IContextBase
    {
        string ConnectionId { get; }
        ActionResult SystemValue(string value_name, ref string system_value);
        ActionResult SystemValueEx(IExtendedParameters parameters_in, IExtendedParameters values_out);

        /// <summary>
        /// The attribute promises a non-null result whenever input_text is non-null, so callers
        /// passing text need not null-check the return.
        /// </summary>
        [return:NotNullIfNotNull("input_text")]
        string? ReplacePlaceholders(string? input_text, ReplacePlaceholderOptions? options = null,
                                    Func<string, string>? value_mutate = null);
        IntPtr OwnerWindowHandle { get; }
        IProgressItems ProgressItems { get; }
        IDocumentReferenceCollection PreviousDocumentReferences { get; }
        bool RunningAsService { get; }
        bool RoutingMode { get; }
        DialogFilter AcceptableDialogs { get; }

        void LogUserErrorMessage(string error_message, params object[] args);
    }

    /// <summary>
    /// Secure placeholders are left out unless IncludeSecurePlaceholders is set.
    /// </summary>
    public class ReplacePlaceholderOptions
    {
        /// <summary>
        /// Flag to indicate whether to include secure placeholders.
        /// This is useful if we need to replace placeholders with secure values.
        /// The default is false.
        /// Set to true if you want to replace secure placeholders in the input text. (WiFi passwords etc)
        /// </summary>
        public bool IncludeSecurePlaceholders { get; set; } = false;
    }

    public interface IContextAccessor
    {
        IContext Context { get; }
    }
}
