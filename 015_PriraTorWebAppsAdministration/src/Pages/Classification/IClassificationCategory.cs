/*
 * A read-only view of a classification category: its id, its classification text and its enabled
 * flag.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Classification
{
	public interface IClassificationCategory
	{ 
		Guid Id { get; }
		
		string Classification { get; }
		
		bool Enabled { get; }
	}
}
