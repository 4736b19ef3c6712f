using System.Runtime.Serialization;

namespace PriraTor.iManageWork.RestApi.Models
{
    /// <summary>
    /// No explicit numbers are set, so reordering members changes their integer values.
    /// </summary>
    public enum SupervisedImportTypes
    {
        [EnumMember(Value = "new_doc_num")]
        NewDocumentNumber,

        [EnumMember(Value = "specify_doc_num")]
        SpecifyDocumentNumber,

        [EnumMember(Value = "overwrite_doc")]
        OverwriteDocument,

        // A document filed as an attachment of the supervised import (264 imports so).
        [EnumMember(Value = "attachment")]
        Attachment,

        // The desktop connector (224): a new profile, i.e. a new document number.
        NewProfile = NewDocumentNumber
    }
}
