/*
 * An upload page exposes its sessions directory, restrictions, fields, column count, output
 * destinations, and output directory, file name and button text. IRestrictions has a nullable
 * length and count plus a type; each IUploadOutput has an id, name and enabled flag.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Administration.Pages.Upload
{
    public interface IUploadPage : IPage
    {
        string SessionsDirectory { get; }
        IRestrictions Restrictions { get; }
        IEnumerable<Field> Fields { get; }
        IEnumerable<IUploadOutput> OutputDestinations { get; }
        int ColumnCount { get; }
        string OutputDirectory { get; }
        string OutputFileName { get; }
        string OutputButtonText { get; }
    }

    public interface IRestrictions
    {
        long? Length { get; }
        string Type { get; }
        int? Count { get; }
    }

    public interface IUploadOutput
    {
        Guid Id { get; }
        string OutputName { get; }
        bool Enabled { get; }
    }
}
