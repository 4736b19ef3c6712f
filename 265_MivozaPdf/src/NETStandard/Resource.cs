using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// Represents FDF form fields collection.
	/// </summary>
	internal class Resource : List<ProjectSerializer> {
	}
}
