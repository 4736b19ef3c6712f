/*
 * Base for every request that targets one action of one connector, sent with protobuf-net. The
 * base carries the connector id, call context and action id, and each listed subtype adds its own
 * payload.
 */
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

/// <summary>
/// Each ProtoInclude tag selects the subtype on the wire. Tags must stay unique, unchanged, and
/// clear of the base member tags 1 to 3. A subclass that is not listed here cannot be sent as this
/// base type.
/// </summary>
[ProtoContract]
[ProtoInclude(100, typeof(GetActionSettingDefinitionsRequest))]
[ProtoInclude(101, typeof(InitialiseActionSettingsForEditRequest))]
[ProtoInclude(102, typeof(ActionSettingBrowsingRequest))]
[ProtoInclude(103, typeof(ActionSettingChangingRequest))]
[ProtoInclude(104, typeof(JobImportDocumentRequest))]
[ProtoInclude(105, typeof(FieldReturnsHiddenDataRequest))]
[ProtoInclude(106, typeof(GetKfiFieldTypeRequest))]
[ProtoInclude(107, typeof(GetFieldValuesRequest))]
[ProtoInclude(108, typeof(ShowBrowseDialogRequest))]
[ProtoInclude(109, typeof(BrowseStaticFieldValueRequest))]
[ProtoInclude(110, typeof(GetBuiltInUploadFieldsRequest))]
[ProtoInclude(111, typeof(GetCustomUploadFieldsRequest))]
[ProtoInclude(112, typeof(UploadDocumentRequest))]
[ProtoInclude(113, typeof(JobOutputDocumentRequest))]
public abstract class ActionProviderRequest : IRequest
{
    [ProtoMember(1)]
    public required string ConnectorId { get; init; }
    [ProtoMember(2)]
    public required RequestContext Context { get; init; }
    [ProtoMember(3)]
    public required string ActionId { get; init; }
}
