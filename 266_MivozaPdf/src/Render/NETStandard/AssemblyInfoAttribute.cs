/*
 * Defines an internal attribute whose string argument is accepted and discarded.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    using System;

    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
