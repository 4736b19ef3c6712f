using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceModel;
using PriraTor.ConnectorHost.Shared.ApplicationServices.Contracts;
using PriraTor.Connectors.Manifest;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts
{
    /// <summary>
    /// The request context.
    /// </summary>
    [ProtoContract]
    public sealed class RequestContext
    {
        /// <summary>
        /// The context identifier.
        /// </summary>
        [ProtoMember(1)]
        public Guid ContextId { get; init; }

        /// <summary>
        /// Gets the owner window handle.
        /// </summary>
        [ProtoMember(2)]
        public int OwnerHwnd { get; init; }

        /// <summary>
        /// Gets the owner window handle as a pointer.
        /// </summary>
        public IntPtr OwnerHwndPtr => new(OwnerHwnd);

        /// <summary>
        /// Gets the previous plugin references.
        /// </summary>
        [ProtoMember(3)]
        public required IReadOnlyList<DocumentReference> PreviousDocumentReferences { get; init; }

        /// <summary>
        /// Gets a value indicating whether running as service.
        /// </summary>
        [ProtoMember(4)]
        public required bool RunningAsService { get; init; }

        /// <summary>
        /// True if the connector is running in routing mode.
        /// If this is the case you may not be able to interact with the user.
        /// </summary>
        [ProtoMember(5)]
        public required bool RoutingMode { get; init; }

        /// <summary>
        /// The dialog types that UI interactions are allowed.
        /// </summary>
        [ProtoMember(6)]
        public required DialogFilter AcceptableDialogs { get; init; }
    }
    
    /// <summary>
    /// The result.
    /// </summary>
    /// <typeparam name="TValue">The service result value type.</typeparam>
    [ProtoContract]
    public sealed class Result<TValue>
    {
        /// <summary>
        /// Gets a value indicating whether is success.
        /// </summary>
        [ProtoMember(1)]
        public bool IsSuccess { get; init; }

        /// <summary>
        /// Gets a value indicating whether is failed.
        /// </summary>
        [MemberNotNullWhen(true, nameof(ErrorInfo))]
        public bool IsFailed => !IsSuccess;

        /// <summary>
        /// Gets the value.
        /// </summary>
        [ProtoMember(2)]
        public TValue Value { get; init; }

        /// <summary>
        /// Gets the error.
        /// </summary>
        [ProtoMember(3)]
        public ErrorInfo ErrorInfo { get; init; }

        /// <summary>
        /// Throw if this result is failed.
        /// </summary>
        /// <exception cref="Exception">Thrown if this Result is failed.</exception>
        public void ThrowIfFailed()
        {
            // IsFailed is simply the negation of IsSuccess, so a result built without setting
            // IsSuccess counts as failed, including one deserialized from a message where field 1
            // was never written.
            if (IsFailed)
            {
                // Only the message crosses into the thrown exception; the stack trace carried in
                // ErrorInfo is dropped, so callers that need it must read ErrorInfo before calling
                // this.
                throw new Exception(ErrorInfo.Message);
            }
        }
        
        /// <summary>
        /// An operator for wrapping the value in a success 
        /// result.
        /// </summary>
        /// <param name="value">The value being wrapped.</param>
        /// <returns>The success result.</returns>
        public static implicit operator Result<TValue>(TValue value)
        {
            // Wrapping a value always yields a success, even when the value itself is null, so a
            // null payload is not treated as an error.
            return new Result<TValue>
            {
                IsSuccess = true,
                Value = value
            };
        }
        
        /// <summary>
        /// An operator for wrapping the error in a
        /// failure result.
        /// </summary>
        /// <param name="error_info">The error that is being wrapped.</param>
        /// <returns>The failure result.</returns>
        public static implicit operator Result<TValue>(ErrorInfo error_info)
        {
            // IsSuccess is left at its default of false, which is what makes this a failure; a
            // null ErrorInfo passed here still produces a failed result whose ThrowIfFailed will
            // dereference null.
            return new Result<TValue>
            {
                ErrorInfo = error_info
            };
        }
    }

    /// <summary>
    /// The base request sent to a connector.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(101, typeof(GetConnectorActionsRequest))]
    [ProtoInclude(102, typeof(GetConnectionSettingDefinitionsRequest))]
    [ProtoInclude(103, typeof(IsConnectionTestableRequest))]
    [ProtoInclude(104, typeof(TestConnectionRequest))]
    [ProtoInclude(105, typeof(InitialiseConnectionSettingsForEditRequest))]
    [ProtoInclude(106, typeof(ConnectionSettingBrowsingRequest))]
    [ProtoInclude(107, typeof(ConnectionSettingChangingRequest))]
    public abstract class Request : IRequest
    {
        /// <summary>
        /// The connector identifier.
        /// </summary>
        [ProtoMember(1)]
        public required string ConnectorId { get; init; }
        /// <summary>
        /// The service request context.
        /// </summary>
        [ProtoMember(2)]
        public required RequestContext Context { get; init; }
    }

    /// <summary>
    /// The result of trying to test connect to a connector.
    /// </summary>
    [ProtoContract]
    public sealed class TestConnectionResult
    {
        /// <summary>
        /// True if successful; otherwise false.
        /// </summary>
        [ProtoMember(1)]
        public required bool Success { get; init; }

        /// <summary>
        /// The error message or the blank string.
        /// </summary>
        [ProtoMember(2)]
        public required string ErrorMessage { get; init; }
    }

    /// <summary>
    /// The request to test connecting to a connector.
    /// </summary>
    [ProtoContract]
    public sealed class TestConnectionRequest : Request
    {
        /// <summary>
        /// The connection settings.
        /// </summary>
        [ProtoMember(1)]
        public required List<ConnectorSettingValue> ConnectionSettings { get; init; }
    }

    /// <summary>
    /// The result of an action provider use case.
    /// </summary>
    [ProtoContract]
    public enum ActionResult
    {
        /// <summary>
        /// Error action result.
        /// </summary>
        [ProtoEnum(Name = "Error")]
        Error = -1,

        /// <summary>
        /// User cancelled action result.
        /// </summary>
        [ProtoEnum(Name = "UserCancelled")]
        UserCancelled = 0,

        /// <summary>
        /// User accepted action result.
        /// </summary>
        [ProtoEnum(Name = "UserAccepted")]
        UserAccepted = 1,

        /// <summary>
        /// Unauthorised action result.
        /// </summary>
        [ProtoEnum(Name = "Unauthorised")]
        Unauthorised = 2
    }

    /// <summary>
    /// The target field.
    /// </summary>
    [ProtoContract]
    public sealed class TargetField
    {
        /// <summary>
        /// The definition for this field.
        /// This may be null if it is a user custom field.
        /// </summary>
        [ProtoMember(1)]
        public required TargetFieldDefinition Definition { get; init;}

        /// <summary>
        /// The name of this target field.
        /// </summary>
        [ProtoMember(2)]
        public required string Name { get; init; }

        /// <summary>
        /// Gets a value indicating whether this target field is ignored.
        /// </summary>
        [ProtoMember(3)]
        public required bool IsIgnored { get; init; }

        /// <summary>
        /// The connectors supplied value for this field.
        /// </summary>
        [ProtoMember(4)]
        public required string Value { get; init; }

        /// <summary>
        /// The selected data types name.
        /// </summary>
        [ProtoMember(5)]
        public required string SelectedType { get; init; }
    }

    /// <summary>
    /// The target field definition.
    /// </summary>
    [ProtoContract]
    public sealed class TargetFieldDefinition
    {
        /// <summary>
        /// Gets the system field name.
        /// </summary>
        [ProtoMember(1)]
        public required string Name { get; init; }

        /// <summary>
        /// Gets the system field object type name.
        /// </summary>
        [ProtoMember(2)]
        public required FieldDefinitionObjectTypes ObjectType { get; init; }

        /// <summary>
        /// Gets a value indicating whether it is custom.
        /// </summary>
        [ProtoMember(3)]
        public required bool IsUserCustom { get; init; }

        /// <summary>
        /// Gets the template name.
        /// </summary>
        [ProtoMember(4)]
        public required string TemplateName { get; init; }
            
        /// <summary>
        /// Gets the default static value.
        /// </summary>
        [ProtoMember(5)]
        public required string StaticValueDefault { get; init; }
            
        /// <summary>
        /// Gets a value indicating whether default to the static value.
        /// </summary>
        [ProtoMember(6)]
        public required bool DefaultToStaticValue { get; init; }

        /// <summary>
        /// Gets the supported field type names.
        /// </summary>
        [ProtoMember(7)]
        public required IReadOnlyList<string> FieldTypes { get; init; }

        /// <summary>
        /// Gets the default field type name.
        /// </summary>
        [ProtoMember(8)]
        public required string DefaultFieldType { get; init; }

        /// <summary>
        /// The field maximum allowable length.
        /// </summary>
        [ProtoMember(9)]
        public required int SystemMaxLength { get; init; }

        /// <summary>
        /// Gets the user default value for the maximum length property.
        /// </summary>
        [ProtoMember(10)]
        public required int UserMaxLengthDefault { get; init; }

        /// <summary>
        /// The required definition.
        /// </summary>
        [ProtoMember(11)]
        public required ValueRequiredTypes ValueRequired { get; init; }

        /// <summary>
        /// The required default value.
        /// </summary>
        [ProtoMember(12)]
        public required ValueRequiredTypes ValueRequiredDefault { get; init; }

        /// <summary>
        /// True if this field is defined in the selected custom lookup list otherwise false.
        /// If this is true then the field is mutable.
        /// </summary>
        [ProtoMember(13)]
        public required bool IsCustomLookup { get; init; }
    }

    /// <summary>
    /// The show browse dialog request.
    /// </summary>
    [ProtoContract]
    public sealed class ShowBrowseDialogRequest : ActionProviderRequest
    {
        /// <summary>
        /// The connection settings.
        /// </summary>
        [ProtoMember(1)]
        public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }

        /// <summary>
        /// The browse settings.
        /// </summary>
        [ProtoMember(2)]
        public required IReadOnlyList<ConnectorSettingValue> BrowseSettings { get; init; }

        /// <summary>
        /// The existing display values.
        /// </summary>
        [ProtoMember(3)]
        public required IReadOnlyList<string> DisplayValues { get; init; }

        /// <summary>
        /// The existing hidden values.
        /// </summary>
        [ProtoMember(4)]
        public required IReadOnlyList<string> HiddenValues { get; init; }
    }

    /// <summary>
    /// Defines the show browse dialog result.
    /// </summary>
    [ProtoContract]
    public sealed class ShowBrowseDialogResult
    {
        /// <summary>
        /// The user action result.
        /// </summary>
        [ProtoMember(1)]
        public required ActionResult ActionResult { get; init; }
        
        /// <summary>
        /// The selected display values from the user or the same
        /// values passed in if the action result is a cancel.
        /// </summary>
        [ProtoMember(2)]
        public required IReadOnlyList<string> DisplayValues { get; init; }

        /// <summary>
        /// The selected hidden values from the user or the same
        /// values passed in if the action result is a cancel.
        /// </summary>
        [ProtoMember(3)]
        public required IReadOnlyList<string> HiddenValues { get; init; }

        /// <summary>
        /// The user error messages to display.
        /// </summary>
        [ProtoMember(4)]
        public required IReadOnlyList<string> UserErrorMessages { get; init; }
    }

    /// <summary>
    /// The upload document request.
    /// </summary>
    [ProtoContract]
    public sealed class UploadDocumentRequest : ActionProviderRequest
    {
        /// <summary>
        /// The connection settings.
        /// </summary>
        [ProtoMember(1)]
        public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }

        /// <summary>
        /// The upload settings.
        /// </summary>
        [ProtoMember(2)]
        public required IReadOnlyList<ConnectorSettingValue> UploadSettings { get; init; }

        /// <summary>
        /// The field set to upload.
        /// </summary>
        [ProtoMember(3)]
        public required FieldSet FieldSet { get; init; }

        /// <summary>
        /// The document file path.
        /// </summary>
        [ProtoMember(4)]
        public required string DocumentPath { get; init; }

        /// <summary>
        /// The index file path.
        /// </summary>
        [ProtoMember(5)]
        public required string IndexFilePath { get; init; }
    }

    /// <summary>
    /// The upload document result.
    /// </summary>
    [ProtoContract]
    public sealed class UploadDocumentResult
    {
        /// <summary>
        /// The action result.
        /// </summary>
        [ProtoMember(1)]
        public required ActionResult ActionResult { get; init; }
        
        /// <summary>
        /// The list of document refs if succeeded,
        /// otherwise an empty list.
        /// </summary>
        [ProtoMember(2)]
        public required IReadOnlyList<DocumentReference> DocumentReferences { get; init; }

        /// <summary>
        /// The user error messages.
        /// </summary>
        [ProtoMember(3)]
        public required IReadOnlyList<string> UserErrorMessages { get; init; }
    }
    
    /// <summary>
    /// The service action information.
    /// </summary>
    [ProtoContract]
    public sealed class ServiceActionInfo
    {
        /// <summary>
        /// The id.
        /// </summary>
        [ProtoMember(1)]
        public required string Id { get; init; }

        /// <summary>
        /// The display name.
        /// </summary>
        [ProtoMember(2)]
        public required string DisplayName { get; init; }

        /// <summary>
        /// The description.
        /// </summary>
        [ProtoMember(3)]
        public required string Description { get; init; }

        /// <summary>
        /// The action type.
        /// </summary>
        [ProtoMember(4)]
        public required ServiceActionTypes ActionType { get; init; }
    }

    /// <summary>
    /// The service connector information.
    /// </summary>
    [ProtoContract]
    public sealed class ServiceConnectorInfo
    {
        /// <summary>
        /// The id.
        /// </summary>
        [ProtoMember(1)]
        public required string Id { get; init; }
        
        /// <summary>
        /// The display name.
        /// </summary>
        [ProtoMember(2)]
        public required string DisplayName { get; init; }
        
        /// <summary>
        /// The description.
        /// </summary>
        [ProtoMember(3)]
        public required string Description { get; init; }
        
        /// <summary>
        /// The type name.
        /// </summary>
        [ProtoMember(4)]
        public required string TypeName { get; init; }
        
        /// <summary>
        /// The service actions.
        /// </summary>
        [ProtoMember(5)]
        public required List<ServiceActionInfo> Actions { get; init; } = new List<ServiceActionInfo>();
    }
}
