/*
 * Result of a zone render: a success flag and an exception.
 */
using System;

namespace PriraTor.Core.Kfis.Imaging {
	public class ZoneImageRenderResult {
		public bool Success { get; set; }
		public Exception Exception { get; set; }
	}
}
