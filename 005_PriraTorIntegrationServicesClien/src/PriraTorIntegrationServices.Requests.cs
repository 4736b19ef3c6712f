// Written for the build: the request and response models of the integration-services client that 065 (the
// BRILELIN integration) calls and that were not shipped, in the form of the generated models beside them;
// each holds the members its callers use.
using System;
using System.Collections.Generic;

namespace PriraTor.IntegrationServices.Client
{
    /// <summary>
    /// Selects how a setting's value is edited. Each EnumMember gives the string that serializers
    /// honouring it read and write, so Password travels as PASSWORD, and the explicit numbers fix
    /// the integer form; Text is 0, so a field that no one sets reads as Text.
    /// </summary>
    public enum SettingEditors
    {
        [System.Runtime.Serialization.EnumMember(Value = @"TEXT")]
        Text = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"PASSWORD")]
        Password = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"CHOICE")]
        Choice = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"BOOLEAN")]
        Boolean = 3,
        // The names the administration API's connector settings mapping (016) gives the editors above.
        TextBox = Text,
        /// <summary>
        /// Lookup and CheckBox, like TextBox, are only further names for existing values and carry
        /// no EnumMember of their own: Lookup == Choice is true, since both are 2.
        /// </summary>
        Lookup = Choice,
        CheckBox = Boolean,
    }

    /// <summary>
    /// Text here is 2 while SettingEditors.Text is 0, so a value cast from one enum to the other
    /// changes meaning; None, being 0, is what an unset validation holds.
    /// </summary>
    public enum TextBoxValidations
    {
        [System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        None = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"NUMERIC")]
        Numeric = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"TEXT")]
        Text = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"UPPER-CASE")]
        UpperCase = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"LOWER-CASE")]
        LowerCase = 4,
        // The checks of the connector settings (016's SettingDefinitionMapper hands them on).
        [System.Runtime.Serialization.EnumMember(Value = @"EMAIL")]
        Email = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"URI")]
        Uri = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"URI-ABSOLUTE")]
        UriAbsolute = 7,
    }

    /// <summary>
    /// Every member from None to OpenExternalBrowser has its own EnumMember string; for example,
    /// OpenExternalBrowser travels as OPEN-EXTERNAL-BROWSER.
    /// </summary>
    public enum InteractiveAuthorisationTypes
    {
        [System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        None = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"OAUTH2")]
        OAuth2 = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"BASIC")]
        Basic = 2,
        // The browser-based kinds that 038's connector mapper names.
        [System.Runtime.Serialization.EnumMember(Value = @"OPEN-BROWSER")]
        OpenBrowser = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"OPEN-EXTERNAL-BROWSER")]
        OpenExternalBrowser = 4,
        // The web app's sign-in parameters (089) names: an OAuth 2 sign-in, and no kind it can start.
        OAuth = OAuth2,
        /// <summary>
        /// Unknown holds 0 and compares equal to None, just as OAuth holds 1 and equals OAuth2.
        /// </summary>
        Unknown = None,
    }

    /// <summary>
    /// AuthorisationCode is 0, so parameters whose GrantType is never set read as the authorisation
    /// code grant, not as client credentials.
    /// </summary>
    public enum OAuth2GrantTypes
    {
        [System.Runtime.Serialization.EnumMember(Value = @"AUTHORISATION-CODE")]
        AuthorisationCode = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"CLIENT-CREDENTIALS")]
        ClientCredentials = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"IMPLICIT")]
        Implicit = 2,
    }

    /// <summary>
    /// Document is 0, so it is the Type of any UploadFile that no one sets.
    /// </summary>
    public enum UploadFileTypes
    {
        [System.Runtime.Serialization.EnumMember(Value = @"DOCUMENT")]
        Document = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"USER-CREATED")]
        UserCreated = 1,
    }

    /// <summary>
    /// A setting's value alone, as a caller sends it.
    /// </summary>
    public class SettingValue
    {
        /// <summary>
        /// Value is text whatever the setting's editor, so a boolean or numeric setting is also
        /// sent as a string.
        /// </summary>
        public string Id { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// The client's OAuth2 authorisation with the external system.
    /// </summary>
    public class OAuth2ClientAuthorisation
    {
        public string AccessToken { get; set; }

        /// <summary>
        /// A DateTime, not a DateTimeOffset: it carries no offset, so its Kind decides whether it
        /// is read as UTC or as local time.
        /// </summary>
        public DateTime ExpiresAt { get; set; }

        public IDictionary<string, object> AdditionalProperties { get; set; }
    }

    public partial class ClientAuthorisation
    {
        /// <summary>
        /// Because ClientAuthorisation is partial, other declarations can give it more members;
        /// this one adds the OAuth2 credentials that every IntegrationRequest carries.
        /// </summary>
        public OAuth2ClientAuthorisation OAuth2 { get; set; }
    }

    /// <summary>
    /// Plain settable values with no checks between them: nothing requires the endpoints to be
    /// absolute, or ClientSecret to be set for any particular GrantType.
    /// </summary>
    public class OAuth2AuthorisationParameters
    {
        public OAuth2GrantTypes GrantType { get; set; }

        public Uri AuthorizationEndpointUri { get; set; }

        public Dictionary<string, string> AuthorizationEndpointAdditionalParameters { get; set; }

        public Uri TokenEndpointUri { get; set; }

        public Dictionary<string, string> TokenEndpointAdditionalParameters { get; set; }

        public Uri RedirectUri { get; set; }

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        /// <summary>Space-separated scopes.</summary>
        public string Scope { get; set; }

        public bool IgnoreSslCertificateErrors { get; set; }
    }

    public class InteractiveAuthorisationParameters
    {
        public InteractiveAuthorisationTypes Type { get; set; }

        /// <summary>
        /// Independent of Type: it stays null unless a caller sets it, whatever Type says.
        /// </summary>
        public OAuth2AuthorisationParameters OAuth { get; set; }
    }

    /// <summary>
    /// A field of the target system that an upload fills.
    /// </summary>
    public class UploadField
    {
        public string FieldName { get; set; }
        public IEnumerable<string> FieldTypes { get; set; }
        public string SelectedType { get; set; }
        public bool IsIgnored { get; set; }
        /// <summary>
        /// The System* members, Mandatory and MaxLength, and the *Default members are separate
        /// values that the model never relates to each other. A MaxLength above SystemMaxLength, or
        /// a SelectedType missing from FieldTypes, is accepted here.
        /// </summary>
        public int SystemMaxLength { get; set; }
        public bool SystemMandatory { get; set; }
        public bool Mandatory { get; set; }
        public int MaxLength { get; set; }
        public string Value { get; set; }
        public bool DefaultToStaticValue { get; set; }
        public bool IsUserCustom { get; set; }
        public string StaticValueDefault { get; set; }
        public bool UserMandatoryDefault { get; set; }
        public int UserMaxLengthDefault { get; set; }
    }

    /// <summary>
    /// A file of an upload task.
    /// </summary>
    public class UploadFile
    {
        public string Name { get; set; }

        /// <summary>
        /// A long, so sizes beyond int's 2,147,483,647 still fit.
        /// </summary>
        public long Size { get; set; }

        public UploadFileTypes Type { get; set; }
    }

    /// <summary>
    /// What every action request carries: the client's authorisation and the instance's connection settings.
    /// </summary>
    public abstract class IntegrationRequest
    {
        /// <summary>
        /// Every action request derives from this class, so authorisation and connection settings
        /// sit in one place, and each subclass adds only its own settings group and identifiers.
        /// </summary>
        public ClientAuthorisation ClientAuthorisation { get; set; }

        public IEnumerable<SettingValue> ConnectionSettings { get; set; }
    }

    /// <summary>
    /// What every action response carries.
    /// </summary>
    public abstract class IntegrationResponse
    {
        public StatusCode StatusCode { get; set; }

        /// <summary>
        /// May be null as well as empty, so a reader must handle both.
        /// </summary>
        public ICollection<string> Errors { get; set; }

        /// <summary>
        /// A plain bool, so it reads false when nothing set it; a false value cannot tell "not
        /// needed" from "not reported".
        /// </summary>
        public bool InteractiveAuthorisationRequired { get; set; }
    }

    public class GetNodeRequest : IntegrationRequest
    {
        public IEnumerable<SettingValue> BrowseSettings { get; set; }

        public string NodeId { get; set; }
    }

    public class GetNodeChildrenRequest : IntegrationRequest
    {
        /// <summary>
        /// Same members as GetNodeRequest; only the type tells a request for a node's children from
        /// a request for the node itself.
        /// </summary>
        public IEnumerable<SettingValue> BrowseSettings { get; set; }

        public string NodeId { get; set; }
    }

    public class GetSearchTypesRequest : IntegrationRequest
    {
        public IEnumerable<SettingValue> SearchSettings { get; set; }
    }

    public class SearchFilter
    {
        public string FieldId { get; set; }

        public FilterOperators Operator { get; set; }

        public string Value { get; set; }
    }

    public class SearchQuery
    {
        public string TypeId { get; set; }

        /// <summary>
        /// One Operator joins all of Filters, so a single query cannot use different operators
        /// between different pairs of filters.
        /// </summary>
        public LogicalOperators Operator { get; set; }

        public ICollection<SearchFilter> Filters { get; set; }
    }

    public class SearchRequest : IntegrationRequest
    {
        public IEnumerable<SettingValue> SearchSettings { get; set; }

        public string ParentId { get; set; }

        public SearchQuery SearchQuery { get; set; }
    }

    public class LookupRequest : IntegrationRequest
    {
        public IEnumerable<SettingValue> LookupSettings { get; set; }
    }

    public class LookupValue
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    public class LookupResponse : IntegrationResponse
    {
        public ICollection<LookupValue> Values { get; set; }
    }

    /// <summary>
    /// No members of its own: the type alone picks the action, and the base class supplies
    /// authorisation and connection settings. CheckUserAuthRequest and
    /// GetInteractiveAuthorisationParametersRequest are built the same way.
    /// </summary>
    public class GetDefaultUploadPropertiesRequest : IntegrationRequest
    {
    }

    public class GetDefaultUploadPropertiesResponse : IntegrationResponse
    {
        public bool AllowUserToAddFields { get; set; }

        public ICollection<Setting> UploadSettings { get; set; }

        public ICollection<UploadField> BuiltinFields { get; set; }

        public ICollection<string> FieldTypes { get; set; }
    }

    public class UpdateUploadPropertiesRequest : IntegrationRequest
    {
        public bool GetCustomUploadFields { get; set; }

        public ICollection<UploadField> BuiltinFields { get; set; }
    }

    public class UpdateUploadPropertiesResponse : IntegrationResponse
    {
        public ICollection<UploadField> CustomFields { get; set; }
    }

    public class CheckUserAuthRequest : IntegrationRequest
    {
    }

    /// <summary>
    /// Nothing beyond the base members, so the outcome of the check is read from StatusCode, Errors
    /// and InteractiveAuthorisationRequired.
    /// </summary>
    public class CheckUserAuthResponse : IntegrationResponse
    {
    }

    public class GetInteractiveAuthorisationParametersRequest : IntegrationRequest
    {
    }
}
