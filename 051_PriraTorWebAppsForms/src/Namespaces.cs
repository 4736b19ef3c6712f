// Missing from the shipped part: namespaces that files of this part name in using lines and that
// no part declares; nothing the files use is missing from them.
namespace PriraTor.WebApps.Administration.Pages.Forms.Integration.Metadata { }
namespace PriraTor.WebApps.Administration.Sessions { }
namespace PriraTor.WebApps.Bundle.Forms { }
namespace PriraTor.WebApps.Common.Domain.Exceptions { }
namespace PriraTor.WebApps.Common.Util.Validation { }
namespace PriraTor.WebApps.Core.Common.Models { }
namespace PriraTor.WebApps.Core.Extensions { }
namespace PriraTor.WebApps.FileManagement.Core { }
namespace PriraTor.WebApps.Forms.Configuration { }
namespace PriraTor.WebApps.Forms.Core.Exhibits { }
namespace PriraTor.WebApps.Forms.Core { }
namespace PriraTor.WebApps.Forms.Domain.Core { }
namespace PriraTor.WebApps.Forms.Domain.Repositories { }
namespace PriraTor.WebApps.Forms.Pages.EventStore { }
namespace PriraTor.WebApps.Forms.Pages { }
namespace PriraTor.WebApps.Forms.Sessions.Readers { }
namespace PriraTor.WebApps.Forms.Submissions.EventStore { }
namespace PriraTor.WebApps.Payments.Card { }
namespace PriraTor.WebApps.Util.Encryption { }
namespace PriraTor.WebApps.Util.Filter.Bundles { }
namespace PriraTor.WebApps.Util.Filter.Runtime.Data { }
namespace PriraTor.WebApps.Util.Filter.Runtime.HtmlConverters { }
namespace PriraTor.WebApps.Util.Formatting { }
namespace PriraTor.WebApps.Util.Metadata.Model { }
namespace PriraTor.WebApps.Util.Templates.Email { }
