/*
 * Gathers what a forms page is configured with: the links that open it, the fields it lays out in
 * ColumnCount columns, the outputs and generators its submissions go through, and its session,
 * template and display settings. Optional parts such as payments, review, verification,
 * notifications and the control panel each sit behind their own interface.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Forms;

namespace PriraTor.WebApps.Administration.Pages.Forms
{
    public interface IFormsPage : IPage
    {
        IEnumerable<IFormLink> Links { get; }
        IEnumerable<Field> Fields { get; }
        int ColumnCount { get; }
        ISessions Sessions { get; }
        ITemplates Templates { get; }
        IEnumerable<IOutput> Outputs { get; }
        IEnumerable<IGenerator> Generators { get; }
        IPayments Payments { get; }

        string CustomCss { get; }

        // The form page's start-over button and its modal listing invalid fields (web app, 089).
        bool ShowStartOverButton { get; }
        bool ShowInvalidFieldsModal { get; }

        IReview Review { get; }
        
        IVerification Verification { get; }
        
        IDisplay Display { get; }

        INotifications Notifications { get; }
        
        IControlPanel ControlPanel { get; }
    }
}
