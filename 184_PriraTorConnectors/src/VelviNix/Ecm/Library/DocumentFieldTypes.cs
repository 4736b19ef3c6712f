/*
 * The data types a document field definition can declare.
 */
using System;

namespace PriraTor.Connectors.VelviNix.Ecm.Library;

public enum DocumentFieldTypes
{
    Boolean,
    Custom,
    Date,
    DateTime,
    Number,
    String
}
