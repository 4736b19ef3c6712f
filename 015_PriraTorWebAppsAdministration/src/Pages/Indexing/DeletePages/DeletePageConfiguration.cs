/*
 * One page-deletion step, made of an optional id, the target kind and a nullable TargetOffset.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.DeletePages
{
	public class DeletePageConfiguration
	{
		public Guid? Id { get; set; }
		
		public DeletePage Target { get; set; }
		
		public int? TargetOffset { get; set; }
	}
}
