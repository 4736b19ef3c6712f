/*
 * Declares the request shape that each connector call shares, a connector id plus a
 * RequestContext, and two protobuf-marked enums: the kinds of client action and a bit-valued
 * dialog message filter.
 */
using System;
using PriraTor.ConnectorHost.Shared.Security;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts
{
	public interface IRequest
	{
		String ConnectorId { get; }
		RequestContext Context { get; }
	}

	/// <summary>
	/// Unnumbered members count from 0 in declaration order, so inserting or reordering one changes
	/// every later value.
	/// </summary>
	[ProtoContract]
	public enum ClientActionTypes
	{
		[ProtoEnum(Name = "JobImportDocument")]
		JobImportDocument,
		[ProtoEnum(Name = "JobBulkImportDocuments")]
		JobBulkImportDocuments,
		[ProtoEnum(Name = "JobOutputDocument")]
		JobOutputDocument,
		[ProtoEnum(Name = "KfiBrowse")]
		KfiBrowse,
		[ProtoEnum(Name = "KfiValidation")]
		KfiValidation,
		[ProtoEnum(Name = "RoutingBulkImportDocuments")]
		RoutingBulkImportDocuments,
		[ProtoEnum(Name = "RoutingOutputDocument")]
		RoutingOutputDocument,
		[ProtoEnum(Name = "TableQuery")]
		TableQuery,
		[ProtoEnum(Name = "UploadDocument")]
		UploadDocument,
		[ProtoEnum(Name = "DataSourceLookup")]
		DataSourceLookup,
	}

	[ProtoContract]
	public enum DialogFilter
	{
		[ProtoEnum(Name = "None")]
		None = 0,
		[ProtoEnum(Name = "SevereErrors")]
		SevereErrors = 1,
		[ProtoEnum(Name = "UserWarnings")]
		UserWarnings = 2,
		[ProtoEnum(Name = "UserPrompts")]
		UserPrompts = 4,
		/// <summary>
		/// 7 is 1 | 2 | 4, all three single-bit members combined.
		/// </summary>
		[ProtoEnum(Name = "All")]
		All = 7
	}
}
