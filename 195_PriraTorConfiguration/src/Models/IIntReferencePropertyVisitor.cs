/*
 * Visits integer properties as either numbers or indexes; each call passes the current value and a
 * callback that writes a replacement back.
 */
using System;

namespace PriraTor.Configuration.Models
{
    internal interface IIntReferencePropertyVisitor
    {
        void VisitNumberProperty(int value, Action<int> update_value);
        void VisitIndexProperty(int value, Action<int> update_value);
    }
}
