using System;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    /// <summary>
    /// Id and Name are read-only here, while Alias can be reassigned.
    /// </summary>
    public interface IFrontEnd
    {
        Guid Id { get; }

        string Name { get; }

        string Alias { get; set; }
    }

    /// <summary>
    /// Remaining and All are distinct values, so code must not treat them as the same.
    /// </summary>
    public enum AttachmentType
    {
        Single,
        Remaining,
        Frontend,
        All
    }

    /// <summary>
    /// Selects which pages a front end draws its queue from.
    /// </summary>
    public enum FrontEndQueueSelectionType
    {
        CurrentPage,
        PageSelection,
        CurrentGroup,
        UserAccessiblePages
    }


}
