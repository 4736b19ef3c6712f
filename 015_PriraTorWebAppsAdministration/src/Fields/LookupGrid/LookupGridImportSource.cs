/*
 * The base type for lookup grid import sources. XmlInclude lets XmlSerializer read and write the
 * connector subclass through a property typed as the base.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Fields.LookupGrid
{
	[XmlInclude(typeof(LookupGridConnectorImportSource))]
	public abstract class LookupGridImportSource
	{
		/// <summary>
		/// TypeId is get-only, so XmlSerializer does not write it. Each subclass answers it from
		/// code.
		/// </summary>
		public abstract string TypeId { get; }

		public Guid Id { get; set; }
	}
}
