/*
 * A page that exposes its classification categories as a read-only sequence.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Classification
{
	public interface IClassificationPage : IPage
	{ 
		IEnumerable<IClassificationCategory> Classifications { get; }
	}
}
