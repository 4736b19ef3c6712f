/*
 * Holds three parts of a connector to a document vault: a WPF dialog for picking property
 * definitions, placeholder substitution over an object's metadata, and the connector entry point.
 * The dialog's presenter wraps each definition in a row view model, and after the dialog closes it
 * reads back the rows the user ticked. For substitution, PlaceholderReplacer finds each {name} or
 * {name(format)} token in a string and asks its handlers in order for a value. It then passes the
 * first value found to PlaceholderValueFormatter. The connector declares its settings, checks them
 * in a fixed order when a client is requested, and CheckUserAuth reuses that same path as a login
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using PriraTor.Connectors.CyviRel.Lib;
using PriraTor.Connectors.CyviRel.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using CyviRel.WebApi.Models;

namespace PriraTor.Connectors.CyviRel.UI.Wpf.SelectPropertyDefinitions
{
    /// <summary>
    /// Presenter for the property-definition picker; the caller passes in the definitions and reads
    /// SelectedItems after the dialog closes.
    /// </summary>
    internal class SelectPropertyDefinitionsPresenter : PresenterWindowBaseDeprecated<SelectPropertyDefinitionsViewModel>
    {
        /// <summary>
        /// Built again on every read as a new array, so it reflects the checkboxes at the moment of
        /// the call, in the order of the original list.
        /// </summary>
        public IReadOnlyList<PropertyDef> SelectedItems => ViewModel.Items.Where((PropertyDefinitionViewModel x) => x.Selected).Select((PropertyDefinitionViewModel x) => x.Definition).ToArray();

        public SelectPropertyDefinitionsPresenter(IReadOnlyList<PropertyDef> property_definitions)
        {
            // Each definition gets its own row view model whose Selected flag the view binds to;
            // the definitions themselves are not copied or changed.
            ViewModel = new SelectPropertyDefinitionsViewModel
            {
                Items = property_definitions.Select((PropertyDef p) => new PropertyDefinitionViewModel
                {
                    Definition = p
                }).ToArray(),
                SelectCommand = new DelegateCommand(OnSelect, null),
                CancelCommand = new DelegateCommand(OnCancel, null)
            };
            // Runs after ViewModel is assigned, so the event wiring sees the fully built view
            // model.
            AttachViewModelEvents();
        }

        public void OnSelect()
        {
            // In WPF, setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return this value.
            base.View.DialogResult = true;
        }

        public void OnCancel()
        {
            base.View.DialogResult = false;
        }
    }

    public partial class SelectPropertyDefinitionsView : Window
    {
        public SelectPropertyDefinitionsView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Dialog state: the rows to show and the two commands the buttons bind to.
    /// </summary>
    public class SelectPropertyDefinitionsViewModel : ObservableObject
    {
        private IList<PropertyDefinitionViewModel> _items;

        public IList<PropertyDefinitionViewModel> Items
        {
            get
            {
                return _items;
            }
            set
            {
                // The property name passed here must stay the same as the property's own name for
                // change notification to reach bindings.
                SetProperty(ref _items, value, "Items");
            }
        }

        public IDelegateCommand SelectCommand { get; set; }

        public IDelegateCommand CancelCommand { get; set; }
    }
}

namespace PriraTor.Connectors.CyviRel.Text.Placeholders
{
    /// <summary>
    /// Resolves a placeholder by matching it to a property definition name and returning that
    /// property's value on the current object.
    /// </summary>
    internal class ObjectMetadataPlaceholderHandler : IPlaceholderHandler
    {
        private readonly ILogger _logger;

        private readonly IReadOnlyList<PropertyDef> _propertyDefinitions;

        private readonly IReadOnlyList<PropertyValue> _propertyValues;

        public ObjectMetadataPlaceholderHandler(ILogger logger, IReadOnlyList<PropertyDef> property_definitions, IReadOnlyList<PropertyValue> property_values)
        {
            _logger = logger;
            _propertyDefinitions = property_definitions;
            _propertyValues = property_values;
        }

        public PlaceholderResult? GetValue(string placeholder_text)
        {
            _logger.LogTrace("Finding property definition with name {Name}", placeholder_text);
            // Names are compared without regard to case under the current culture, and the first
            // matching definition wins if names repeat.
            PropertyDef propertyDef = _propertyDefinitions.FirstOrDefault((PropertyDef p) => p.Name.Equals(placeholder_text, StringComparison.CurrentCultureIgnoreCase));
            if (propertyDef == null)
            {
                // Returning null instead of an empty result lets PlaceholderReplacer try the next
                // handler.
                return null;
            }

            _logger.LogTrace("Finding property value with definition id {Id}", propertyDef.ID);
            // The value is linked to its definition by ID, not by name; a definition with no value
            // on the object also yields null.
            PropertyValue? propertyValue = _propertyValues.FirstOrDefault((PropertyValue p) => p.PropertyDef == propertyDef.ID);
            // Single lookups give their display text, and multi-select lookups give their display
            // texts joined with "||" (for example "Red||Blue"), or an empty string when the lookup
            // list is null. Any other type passes the raw TypedValue.Value through, so numbers
            // reach the formatter as numbers.
            return ((propertyValue != null) ? ((propertyValue.TypedValue.DataType == MFDataType.Lookup) ? new PlaceholderResult(propertyValue.TypedValue.Lookup.DisplayValue) : ((propertyValue.TypedValue.DataType != MFDataType.MultiSelectLookup) ? new PlaceholderResult(propertyValue.TypedValue.Value) : new PlaceholderResult(string.Join("||", propertyValue.TypedValue.Lookups?.Select((Lookup x) => x.DisplayValue) ?? Array.Empty<string>())))) : null);
        }
    }

    /// <summary>
    /// Answers four fixed placeholders from the object version itself.
    /// </summary>
    internal class ObjectVersionPlaceholderHandler : IPlaceholderHandler
    {
        private readonly ILogger _logger;

        private readonly ObjectVersion _objectVersion;

        public ObjectVersionPlaceholderHandler(ILogger logger, ObjectVersion object_version)
        {
            _logger = logger;
            _objectVersion = object_version;
        }

        public PlaceholderResult? GetValue(string placeholder_text)
        {
            // Upper-casing makes "title", "Title" and "TITLE" all match; any other text returns
            // null so later handlers can try it.
            switch (placeholder_text.ToUpperInvariant())
            {
            case "ID":
                // ID, type and version are converted to strings here, so any format given in the
                // placeholder has no effect on them.
                return new PlaceholderResult(_objectVersion.ObjVer.ID.ToString());
            case "TITLE":
                return new PlaceholderResult(_objectVersion.Title);
            case "TYPE":
                return new PlaceholderResult(_objectVersion.ObjVer.Type.ToString());
            case "VERSION":
                return new PlaceholderResult(_objectVersion.ObjVer.Version.ToString());
            default:
                return null;
            }
        }
    }

    /// <summary>
    /// Substitutes placeholder tokens in a template using the handlers given to the constructor;
    /// their order sets priority.
    /// </summary>
    internal class PlaceholderReplacer
    {
        private readonly ILogger _logger;

        private readonly IPlaceholderHandler[] _placeholderHandlers;

        private readonly PlaceholderValueFormatter _valueFormatter;

        public PlaceholderReplacer(ILogger logger, params IPlaceholderHandler[] placeholder_handlers)
        {
            _logger = logger;
            _placeholderHandlers = placeholder_handlers;
            _valueFormatter = new PlaceholderValueFormatter();
        }

        public string? Replace(string? value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // The lazy pattern needs at least one character between braces, so "{}" stays as it
            // is, and each match ends at the first closing brace after its opening one.
            return Regex.Replace(value, "\\{.+?\\}", ReplaceMatch);
        }

        /// <summary>
        /// Each match is resolved separately; the first handler that returns a non-null result
        /// decides the text.
        /// </summary>
        private string ReplaceMatch(Match match)
        {
            var (placeholder, format) = ExtractPlaceholderTextAndUserFormat(match);
            IPlaceholderHandler[] placeholderHandlers = _placeholderHandlers;
            foreach (IPlaceholderHandler placeholderHandler in placeholderHandlers)
            {
                PlaceholderResult? value = placeholderHandler.GetValue(placeholder);
                if (value != null)
                {
                    return _valueFormatter.FormatValue(format, value.Value);
                }
            }

            _logger.LogWarning("Could not resolve placeholder {Match}", match.Value);
            // An unresolved placeholder is removed from the output, not left in place, and the
            // only trace is the warning above.
            return string.Empty;
        }

        /// <summary>
        /// Splits the token into a name and an optional format held in parentheses. For
        /// "{Amount(0.0)}" the inner text is "Amount(0.0)", open_index is 6 and close_index is 10,
        /// so the name is "Amount" and the length is 10 - 6 - 1 = 3, which gives the format "0.0".
        /// </summary>
        private static (string placeholder, string format) ExtractPlaceholderTextAndUserFormat(Match match)
        {
            string value = match.Value;
            string inner_text = value.Substring(1, value.Length - 2);
            int open_index = inner_text.IndexOf("(");
            // LastIndexOf lets the format itself contain parentheses; without a ")" after the "(",
            // the whole inner text is taken as the name.
            int close_index = inner_text.LastIndexOf(")");
            if (open_index > -1 && close_index > open_index)
            {
                string placeholder = inner_text.Substring(0, open_index);
                int length = close_index - open_index - 1;
                string format = inner_text.Substring(open_index + 1, length);
                return (placeholder: placeholder, format: format);
            }

            return (placeholder: inner_text, format: string.Empty);
        }
    }

    /// <summary>
    /// Wraps the resolved value so that "no match" (a null result) can be told apart from a match
    /// whose value is null.
    /// </summary>
    internal record PlaceholderResult(object Value);

    /// <summary>
    /// Turns a resolved value into text, applying a format only to decimal and double values.
    /// </summary>
    internal class PlaceholderValueFormatter
    {
        public string? FormatValue(string format, object value)
        {
            if (value is decimal decimal_value)
            {
                if (string.IsNullOrEmpty(format))
                {
                    // Numbers with no format get two decimal places: 3.14159 becomes "3.14" and 2
                    // becomes "2.00". ToString uses the current culture, so the decimal separator
                    // follows it.
                    format = "0.00";
                }

                return decimal_value.ToString(format);
            }

            if (value is double double_value)
            {
                if (string.IsNullOrEmpty(format))
                {
                    format = "0.00";
                }

                return double_value.ToString(format);
            }

            if (value is string result)
            {
                return result;
            }

            // Any other type, such as integers or dates, ignores the format and uses its default
            // ToString.
            return value?.ToString();
        }
    }
}

namespace PriraTor.Connectors.CyviRel.Service
{
    internal class Connector : IConnector
    {
        /// <summary>
        /// These are the choices in the authentication list setting; CreateClient maps each one to
        /// an auth type and rejects anything else.
        /// </summary>
        private readonly string[] AUTHENTICATION_TYPES = new string[2] { "Credentials", "Windows" };

        /// <summary>
        /// The key constants match the literal keys used in SettingDefinitions and CreateClient, so
        /// a renamed key has to change in both places.
        /// </summary>
        private const string SERVICE_URL = "ServiceUrl";

        private const string USERNAME = "Username";

        private const string PASSWORD = "Password";

        private const string AUTHENTICATION_TYPE = "AuthenticationType";

        private const string VAULT_NAME = "VaultName";

        private const string IGNORE_SSL_CERT_ERRORS = "IgnoreSslCertificateErrors";

        private const string CREDENTIALS = "Credentials";

        private const string WINDOWS = "Windows";

        public string Id { get; } = "CyviRel";


        public string DisplayName { get; } = "M-Files";


        public string Description { get; } = "M-Files Web Services Connector";


        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each factory captures this connector instance, so every provider it creates works
            // with the same connector.
            actions.RegisterType<ILookup, VaultObjectLookupProvider>(() => new VaultObjectLookupProvider(this), new ActionDescription("VaultObject", "Lookup Vault Objects", "Lookup vault objects."));
            actions.RegisterType<ISearch, VaultObjectSearchProvider>(() => new VaultObjectSearchProvider(this), new ActionDescription("VaultObject", "Search for Vault Objects", "Search for vault objects."));
            actions.RegisterType<IUpload, DocumentUploadProvider>(() => new DocumentUploadProvider(this), new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision."));
        }

        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting("ServiceUrl", "Service URL", "The M-Files Web Service endpoint URL (i.e. \"http://m-files-server/M-Files/REST/\").");
            // "Credentials" is the default choice for the list.
            connection_settings.AddListSetting("AuthenticationType", "Authentication Type", "The authentication type. Use Credentials to login as an M-Files user, or Windows to login as a Windows user.", "Credentials", AUTHENTICATION_TYPES);
            connection_settings.AddTextSetting("Username", "User", "The login username");
            connection_settings.AddPasswordSetting("Password", "Password", "The login password", "");
            connection_settings.AddTextSetting("VaultName", "Vault", "Enter the M-Files Vault name");
            connection_settings.AddCheckBoxSetting("IgnoreSslCertificateErrors", "Ignore SSL Certificate Errors", "Ignore SSL certificate validation errors. Not recommended", "true", "false", false);
            return true;
        }

        /// <summary>
        /// Validates the settings in order (URL, user, password, vault, auth type) and stops at the
        /// first failure. That failure returns Retrieve_Fail with error_message set and logged, and
        /// leaves client null.
        /// </summary>
        public StatusCodes CreateClient(IContext context, ISettings connection_settings, out ClientWrapper? client, out string? error_message)
        {
            client = null;
            error_message = null;
            try
            {
                string value = connection_settings["ServiceUrl"].Value;
                if (string.IsNullOrEmpty(value))
                {
                    error_message = "Service URL is required";
                    context.Logger.LogWarning(error_message);
                    return StatusCodes.Retrieve_Fail;
                }

                // The URL must be absolute, so a relative value such as "M-Files/REST/" fails here
                // even though it is not empty.
                if (!Uri.TryCreate(value, UriKind.Absolute, out var uri))
                {
                    error_message = "Service URL is not valid: Value=" + value;
                    context.Logger.LogWarning(error_message);
                    return StatusCodes.Retrieve_Fail;
                }

                string value2 = connection_settings["Username"].Value;
                if (string.IsNullOrEmpty(value2))
                {
                    error_message = "Username is required";
                    context.Logger.LogWarning(error_message);
                    return StatusCodes.Retrieve_Fail;
                }

                string value3 = connection_settings["Password"].Value;
                if (string.IsNullOrEmpty(value3))
                {
                    error_message = "Password is required";
                    context.Logger.LogWarning(error_message);
                    return StatusCodes.Retrieve_Fail;
                }

                string value4 = connection_settings["VaultName"].Value;
                if (string.IsNullOrEmpty(value4))
                {
                    error_message = "Vault Name is required";
                    context.Logger.LogWarning(error_message);
                    return StatusCodes.Retrieve_Fail;
                }

                string value5 = connection_settings["AuthenticationType"].Value;
                MFAuthType authType;
                switch (value5)
                {
                case "Credentials":
                    authType = MFAuthType.MFAuthTypeSpecificCyviRelUser;
                    break;
                case "Windows":
                    authType = MFAuthType.MFAuthTypeSpecificWindowsUser;
                    break;
                default:
                    error_message = "Invalid authentication type: " + value5;
                    context.Logger.LogWarning(error_message);
                    return StatusCodes.Retrieve_Fail;
                }

                bool ignoreSslCertErrors = connection_settings["IgnoreSslCertificateErrors"].Checked;
                // ConnectToVault fills client and error_message itself; on failure its message is
                // returned as it stands.
                if (!ClientHelper.ConnectToVault(context.Logger, uri, authType, value2, value3, value4, ignoreSslCertErrors, out client, out error_message))
                {
                    return StatusCodes.Retrieve_Fail;
                }

                return StatusCodes.Success;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                error_message = "CreateClient Ex: " + ex.Message;
                return StatusCodes.Retrieve_Fail;
            }
        }

        public bool Heartbeat(IBasicContext context)
        {
            return true;
        }

        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
        {
            authorisation_parameters.Type = InteractiveAuthorisationTypes.Native;
            return true;
        }

        /// <summary>
        /// Tests the settings by building a real client and disposing it at once; on success the
        /// result carries a null message.
        /// </summary>
        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
        {
            try
            {
                string error_message;
                StatusCodes status = CreateClient(context, connection_settings, out var client, out error_message);
                // The null check covers the failure paths, where CreateClient leaves client null.
                client?.Dispose();
                return new ActionResult(status, error_message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Retrieve_Fail, ex.Message);
            }
        }

        public bool Load(IBasicContext context, IServiceCollection service_collection)
        {
            return true;
        }

        public bool Unload(IBasicContext context)
        {
            return false;
        }
    }
}
