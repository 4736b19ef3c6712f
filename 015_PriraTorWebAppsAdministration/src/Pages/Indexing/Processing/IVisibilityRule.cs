/*
 * A read-only view of a visibility rule: its id, its name and its enabled flag.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
	public interface IVisibilityRule
	{ 
		Guid Id { get; }
		
		string Name { get; }
		
		bool Enabled { get; }
	}
}
