using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// The base type for plugin requests
/// </summary>
[ProtoContract]
[ProtoInclude(101, typeof(AllowArbitraryFieldNameEntryRequest))]
[ProtoInclude(102, typeof(BrowseFieldRequest))]
[ProtoInclude(103, typeof(BrowseStaticFieldValueRequest))]
[ProtoInclude(104, typeof(ConnectRequest))]
[ProtoInclude(105, typeof(DisconnectRequest))]
[ProtoInclude(106, typeof(EditCustomParameterRequest))]
[ProtoInclude(107, typeof(FieldReturnsHiddenDataRequest))]
[ProtoInclude(108, typeof(FieldUsesOwnDialogRequest))]
[ProtoInclude(109, typeof(GetBuiltInUploadFieldsRequest))]
[ProtoInclude(110, typeof(GetCustomParametersRequest))]
[ProtoInclude(111, typeof(GetCustomUploadFieldsRequest))]
[ProtoInclude(112, typeof(GetUploadFieldTypesRequest))]
[ProtoInclude(113, typeof(ImportDocumentRequest))]
[ProtoInclude(114, typeof(OutputDocumentRequest))]
[ProtoInclude(115, typeof(UploadDocumentRequest))]
[ProtoInclude(116, typeof(ValidateFieldRequest))]
public abstract class Request
{
    /// <summary>
    /// The context the request is running in
    /// </summary>
    [ProtoMember(100)]
    public required RequestContext Context { get; init; }
}
