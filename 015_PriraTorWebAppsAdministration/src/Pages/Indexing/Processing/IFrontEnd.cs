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
        All,
        // The attachment-merge stages' (056) names: attachments chosen in a front end (a subject
        // merge is one, refused in pre-processing), and those no earlier merge took.
        FrontEndSelection = Frontend,
        Subject = Frontend,
        Unassigned = Remaining,
        // The processing merge stage's (056) own choice: every attachment, merged or not.
        Tags = 4
    }

    /// <summary>
    /// Selects which pages a front end draws its queue from.
    /// </summary>
    public enum FrontEndQueueSelectionType
    {
        CurrentPage,
        PageSelection,
        CurrentGroup,
        UserAccessiblePages,
        // The pages of one app page group, named by the front end's SpecificGroupId (the stored settings' fifth
        // selection type, which maps onto this enum).
        SpecificGroup
    }


}
