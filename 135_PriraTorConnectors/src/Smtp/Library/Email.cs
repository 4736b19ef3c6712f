using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Smtp.Library
{
	/// <summary>
	/// Represents an email and all the fields that an email typically encompasses
	/// </summary>
	class Email
	{
		/// <summary>
		/// Name of the sender
		/// </summary>
		public string SenderName { get; set; }

		/// <summary>
		/// Name of the sender to use for a 'reply-to'
		/// </summary>
		public string ReplyTo { get; set; }

		/// <summary>
		/// Request read receipt from recipient
		/// </summary>
		public bool ReturnReceipt { get; set; }

		/// <summary>
		/// A collecion of recipient email addresses where the email will be sent
		/// </summary>
		public IReadOnlyList<string> ToAddresses { get; set; }

		/// <summary>
		/// A collecion of CC'ed email addresses where the email will be sent
		/// </summary>
		public IReadOnlyList<string> CcAddresses { get; set; }

		/// <summary>
		/// A collecion of BCC'ed email addresses where the email will be sent
		/// </summary>
		public IReadOnlyList<string> BccAddresses { get; set; }

		/// <summary>
		/// The subject line of the email
		/// </summary>
		public string SubjectText { get; set; }

		/// <summary>
		/// Send the body text as HTML
		/// </summary>
		public bool SendBodyAsHtml { get; set; }

		/// <summary>
		/// The body text of the email
		/// </summary>
		public string BodyText { get; set; }

		/// <summary>
		/// A collection of file paths pointing towards documents to be attached to the email
		/// </summary>
		public IReadOnlyList<string> AttachmentPaths { get; set; }
	}
}
