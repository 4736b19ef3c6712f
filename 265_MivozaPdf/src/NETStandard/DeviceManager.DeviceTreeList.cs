/*
 * A list type holding the child DeviceTree nodes of a DeviceTree.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard {
	internal sealed class DeviceManager : List<DeviceTree> {
		internal DeviceManager(StubProvider owner) {
		}
	}
}
