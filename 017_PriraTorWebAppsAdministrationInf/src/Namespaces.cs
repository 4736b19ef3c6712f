// Namespaces named in first-commit using lines (Models/Pages/BarcodeCoversheet/BCGPage.cs,
// Pages/Indexing/LegacyIndexingPage.cs, Services/LegacyPageService.cs) whose types were not
// shipped; declaring them keeps those lines as they are. Nothing in this build needs their types.
namespace PriraTor.WebApps.Administration.Profiles.Internals { }
namespace PriraTor.WebApps.Administration.Pages.Indexing.CustomActions { }
namespace PriraTor.WebApps.Administration.Pages.Indexing.Frontends { }
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Users { }
