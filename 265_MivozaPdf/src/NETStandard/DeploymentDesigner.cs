/*
 * Declares a void callback that takes a source stream, a StubTable context and a long object
 * number.
 */
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
	internal delegate void DeploymentDesigner(Stream sourceStream, StubTable saveContext, long objectNumber);
}
