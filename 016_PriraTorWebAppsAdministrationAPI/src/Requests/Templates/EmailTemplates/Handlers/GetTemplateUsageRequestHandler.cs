/*
 * Finds every place in the cached settings that refers to one email template id, and returns one
 * usage entry for each. It checks, in order, custom actions on RIA pages, email outputs on DFA
 * pages, the five notification templates of DFA pages, and emailed report configurations. Entries
 * appear in that order, so every RIA match comes before any DFA match. Nothing is changed. A
 * template with no references yields a response whose usage list has no entries.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Templates;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using MediatR;
using PriraTor.WebApps.Util.Templates.Email;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.EmailTemplates.Handlers;

public class GetTemplateUsageRequestHandler : IRequestHandler<GetTemplateUsageRequest, TemplateUsageResponseModel>
{
    /// <summary>
    /// All lookups read _settingsManager.Cached, so the result reflects whatever settings are
    /// cached at the time of the call.
    /// </summary>
    private readonly SettingsManager _settingsManager;

    public GetTemplateUsageRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task<TemplateUsageResponseModel> Handle(GetTemplateUsageRequest request, CancellationToken cancellationToken)
    {
        var response = new TemplateUsageResponseModel();
        
        // Find usage in RIA pages
        foreach (var page in _settingsManager.Cached.AppPages.Where(y => y is RIAPage).Cast<RIAPage>().ToList())
        {
            // Find usage in any custom actions
            if (page.Actions != null)
            {
                // An action is listed once however many of its SMTP stages use the template,
                // because Any stops at the first match. For example, an action "Notify" with two
                // matching stages yields a single "Action: Notify" entry.
                foreach (var action in page.Actions.Where(a => 
                    a.Stages.Any(stage => stage is SmtpActionStage smtp && smtp.EmailTemplateId.HasValue && 
                                smtp.EmailTemplateId.Value == request.Id)).Distinct().ToList())
                {
                    response.Usages.Add(
                        new TemplateUsageModel
                        {
                            FieldName = "Action: " + action.Name,
                            PageName = page.Name,
                            PageType = "RIA"
                        });
                }
            }
        }
        
        // Find usage in DFA pages
        foreach (var page in _settingsManager.Cached.AppPages.Where(y => y is DFAPage).Cast<DFAPage>().ToList())
        {
            // Find usage in any email outputs
            if (page.OutputSettings != null)
            {
                // The property pattern checks that EmailTemplateId is not null before .Value is
                // read. A page is listed once as "SQL Output" even if several of its email outputs
                // use the template.
                if (page.OutputSettings.Outputs.Any(o => 
                    o is EmailOutputConfiguration { EmailTemplateId: not null } email && email.EmailTemplateId.Value == request.Id))
                {
                    response.Usages.Add(
                        new TemplateUsageModel
                        {
                            FieldName = "SQL Output",
                            PageName = page.Name,
                            PageType = "DFA"
                        });
                }
            }
        }

        // Find usage in DFA pages - Notifications
        foreach (var notification in _settingsManager.Cached.AppPages.Where(y => y is DFAPage).Cast<DFAPage>().ToList())
        {
            // A missing NotificationSettings makes the left side null, which does not match a
            // non-null id, so such pages add nothing. The five checks are independent: a page
            // using the same template for review and rejection gets two entries.
            if (notification.NotificationSettings?.VerificationEmailTemplateId == request.Id)
            {
                response.Usages.Add(
                    new TemplateUsageModel
                    {
                        FieldName = "Verification Notification",
                        PageName = notification.Name,
                        PageType = "DFA"
                    });
            }
            
            if (notification.NotificationSettings?.ReviewEmailTemplateId == request.Id)
            {
                response.Usages.Add(
                    new TemplateUsageModel
                    {
                        FieldName = "Review Notification",
                        PageName = notification.Name,
                        PageType = "DFA"
                    });
            }
            
            if (notification.NotificationSettings?.RejectionEmailTemplateId == request.Id)
            {
                response.Usages.Add(
                    new TemplateUsageModel
                    {
                        FieldName = "Rejection Notification",
                        PageName = notification.Name,
                        PageType = "DFA"
                    });
            }
            
            if (notification.NotificationSettings?.FormAccessEmailTemplateId == request.Id)
            {
                response.Usages.Add(
                    new TemplateUsageModel
                    {
                        FieldName = "Form Access Notification",
                        PageName = notification.Name,
                        PageType = "DFA"
                    });
            }
            
            if (notification.NotificationSettings?.DispatchEmailTemplateId == request.Id)
            {
                response.Usages.Add(
                    new TemplateUsageModel
                    {
                        FieldName = "Dispatch Notification",
                        PageName = notification.Name,
                        PageType = "DFA"
                    });
            }
        }

        // Find usage in Reports
        foreach (var report in _settingsManager.Cached.ReportConfigurations)
        {
            // The template id is read only for reports that are emailed, so a report with emailing
            // switched off is never listed, even if it still holds a matching template id.
            if (report.EmailReport)
            {
                if (report.NotificationConfiguration.EmailTemplateId == request.Id)
                {
                    response.Usages.Add(
                        new TemplateUsageModel
                        {
                            PageName = report.Name,
                            PageType = "Report",
                            FieldName = "Email Content"
                        });
                }
            }
        }

        return response;
    }
}
