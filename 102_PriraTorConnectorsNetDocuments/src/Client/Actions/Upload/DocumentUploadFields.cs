/*
 * Carries the fields of one document upload as an immutable record, set through init accessors.
 */
using PriraTor.Connectors.NetDocuments.ApiClients.Models.Responses;

namespace PriraTor.Connectors.NetDocuments.Client.Actions.Upload
{
	internal record DocumentUploadFields
	{
		public UploadMode UploadMode { get; init; }

		public string Acl { get; init; }

		public string AclStatus { get; init; }

		/// <summary>
		/// The nullable flags leave a field unset when null, as distinct from an explicit false.
		/// </summary>
		public bool? AddToRecent { get; init; }

		public bool? AllowClosed { get; init; }

		public string CheckoutComment { get; init; }

		public string Email { get; init; }

		public bool? FailOnError { get; init; }

		public string Name { get; init; }

		public string ParentContainer { get; init; }

		public string ParentDocument { get; init; }

		public bool? PartialProfiling { get; init; }

		/// <summary>
		/// Holds string values keyed by string names, and is null unless set.
		/// </summary>
		public Dictionary<string, string> Profile { get; init; }

		public bool? SanitiseName { get; init; }

		public string Sent { get; init; }

		public string VerName { get; init; }

		public string FolderName { get; init; }
	}
}
