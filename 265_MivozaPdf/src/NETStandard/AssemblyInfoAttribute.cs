/*
 * Declares an assembly-only attribute whose constructor takes one string and stores nothing.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
    [AttributeUsage(AttributeTargets.Assembly)]
    internal class AssemblyInfoAttribute : Attribute
    {
        #region Constructors

        public AssemblyInfoAttribute(string str)
        {
        }

        #endregion
    }
}
