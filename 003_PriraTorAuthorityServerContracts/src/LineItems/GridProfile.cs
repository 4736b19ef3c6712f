/*
 * Defines a grid profile that holds separate lists of input and output documents. All three types
 * implement IPrimaryObject and add RowVersion bytes, and each document type carries one
 * CompactedData string.
 */
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.LineItems
{
	public class GridProfile : IPrimaryObject
	{
		// IPrimaryObject
		public string Name { get; set; }
		public PrimaryMetaSettings Meta { get; set; }
		public byte[] RowVersion { get; set; }
		
		// Base properties
		public List<InputDocument> InputDocuments { get; set; }
		public List<OutputDocument> OutputDocuments { get; set; }
	}

	public class InputDocument : IPrimaryObject
	{
		// IPrimaryObject
		public string Name { get; set; }
		public PrimaryMetaSettings Meta { get; set; }
		public byte[] RowVersion { get; set; }

		// Base properties
		public string CompactedData { get; set; }
	}

	public class OutputDocument : IPrimaryObject
	{
		// IPrimaryObject
		public string Name { get; set; }
		public PrimaryMetaSettings Meta { get; set; }
		public byte[] RowVersion { get; set; }

		// Base properties
		public string CompactedData { get; set; }
	}
}
