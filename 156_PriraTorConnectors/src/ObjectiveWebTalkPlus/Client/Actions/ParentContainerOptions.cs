/*
 * A settable bag of parent-container choices: three identifier strings and optional folder and
 * file creation option objects. Every member is nullable, so null means the choice was not
 * supplied.
 */
using System.Collections.Generic;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    internal class ParentContainerOptions
    {
        public string? ParentId { get; set; }
        public string? FileNumber { get; set; }
        public string? FileSeriesId { get; set; }
        public CreateParentFolderOptions? ParentFolder { get; set; }
        public CreateParentFileOptions? ParentFile { get; set; }
        public IReadOnlyList<CreateSubFolderOptions>? SubFolders { get; set; }
        public CreateSubFileOptions? SubFile { get; set; }
        public CreateSubFolderOptions? SubFileFolder { get; set; }
    }
}
