using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Common.Identity
{
    /// <summary>
    /// Holds which access types the current user has unlocked, as a bit field, and decides when a
    /// password prompt is needed.
    /// </summary>
    class UserSession
    {
        /// <summary>
        /// Created lazily with no locking, so it is only safe when first touched from a single
        /// thread such as the UI thread.
        /// </summary>
        private static UserSession _instance = null;

        // singleton for session object
        public static UserSession Instance
        {
            // The first call creates the session with LoggedOnTo at its default value, so nobody
            // is logged on until ApplyForAccess succeeds.
            get { return _instance ?? (_instance = new UserSession()); }
        }

        //determines if access has been granted to application function
        public bool AccessAllowed(AccessTypes access_type)
        {
            // do bitwise AND to check AND with access_type flag
            return ((LoggedOnTo & access_type) == access_type);
        }

        // application setting that requests login for each AccessType
        public bool CanLogOut { get; private set; }

        //user login current state
        internal AccessTypes LoggedOnTo { get; private set; }

        /// <summary>
        /// True as soon as any single access bit is set, not only after an application-level login.
        /// </summary>
        public bool IsLoggedOn
        {
            get { return (LoggedOnTo != AccessTypes.None); }
        }

        /// <summary>
        /// Grants every access type when the user is the admin, or when an already held module
        /// right has its bit set in module_state. For example, holding Jobs with the Jobs bit
        /// present in module_state turns LoggedOnTo into All.
        /// </summary>
        private void UpdateLoggedOnStatus(bool is_admin_user, ModulePasswordState module_state)
        {
            // if the user is an admin user grant all module access rights
            // also if the user has rights to at least 1 module then grant 
            // the access type to the selected module (this is used to 
            // check for access for the printer menu)
            if (is_admin_user ||
                AccessAllowed(AccessTypes.Jobs) && ((int)module_state & (int)ModulePasswordState.Jobs) == (int)ModulePasswordState.Jobs ||
                AccessAllowed(AccessTypes.Kfi) && ((int)module_state & (int)ModulePasswordState.KfiKeying) == (int)ModulePasswordState.KfiKeying ||
                AccessAllowed(AccessTypes.Upload) && ((int)module_state & (int)ModulePasswordState.Upload) == (int)ModulePasswordState.Upload ||
                AccessAllowed(AccessTypes.Routing) && ((int)module_state & (int)ModulePasswordState.DocumentRouting) == (int)ModulePasswordState.DocumentRouting ||
                AccessAllowed(AccessTypes.Reporting) && ((int)module_state & (int)ModulePasswordState.Reporting) == (int)ModulePasswordState.Reporting)
            {
                // add access types to bitfield
                LoggedOnTo |= AccessTypes.All;
            }
        }

        //used to determine if login is required
        public bool LoginRequired(AccessTypes access_type, ApplicationConfiguration app_config)
        {
            // A combined flag is only treated as held when every one of its bits is already in
            // LoggedOnTo.
            if ((access_type & LoggedOnTo) == access_type)
                return false;
            
            // A bit set in ModuleState means that module is guarded by the admin password instead
            // of its own password.
            var this_module_state = app_config.ModuleState;
            ModulePasswordState module_state_mask = 0;
            string password = null;

            // Access types without a case here, such as WorkstationAdmin, keep a zero mask and a
            // null password, so they fall through to the kiosk test below.
            switch (access_type)
            {
                // Application login is only needed when local or LDAP login is turned on.
                case AccessTypes.AppAccess:
                    // skip login if local or LDAP login is not enabled
                    return app_config.LocalLogin || app_config.LDAPLogin;

                // Exit and kiosk admin only ask for a password outside standard kiosk mode.
                case AccessTypes.AppExit:
                case AccessTypes.KioskAdmin:
                    return (app_config.KioskMode != KioskModes.Standard);

                case AccessTypes.Jobs:
                    module_state_mask = ModulePasswordState.Jobs;
                    password = app_config.ScanPassword;
                    break;

                case AccessTypes.Kfi:
                    module_state_mask = ModulePasswordState.KfiKeying;
                    password = app_config.KfiPassword;
                    break;

                case AccessTypes.Upload:
                    module_state_mask = ModulePasswordState.Upload;
                    password = app_config.UploadPassword;
                    break;

                case AccessTypes.Routing:
                    module_state_mask = ModulePasswordState.DocumentRouting;
                    password = app_config.RoutingPassword;
                    break;

                case AccessTypes.Reporting:
                    module_state_mask = ModulePasswordState.Reporting;
                    password = app_config.ReportingPassword;
                    break;
            }

            // A module needs a login when its effective password, either admin or module, is
            // non-empty. In non-standard kiosk mode a login is always needed, except for Jobs when
            // the job button interface is in use.
            return (!string.IsNullOrEmpty((this_module_state & module_state_mask)
                        == module_state_mask ? app_config.AdminPassword : password)
                    || (app_config.KioskMode != KioskModes.Standard && 
                        (access_type != AccessTypes.Jobs || app_config.UseJobButtonInterface == false)));
        }

        //if login is required assume access is denied
        internal bool ApplyForAccess(AccessTypes access_type, 
            AppContext app_context, IWin32Window owner, out bool user_cancelled, ILogger logger)
        {
            // Assigned first because the out parameter must be set on every return path, including
            // the early return.
            user_cancelled = false;

            if (!LoginRequired(access_type, app_context.AppConfig))
                // no login required or already logged on - access granted
                return true;

            var result = false;
            //if currently logging into app then use ldap
            var ldap_login = false;
            // caption for password dialog
            var caption = "Enter Password";
            // build list of users based on function required
            var user_names = new List<UserIdentity>();
            // keypad users for KFI keying
            var names = string.Empty;
            var passwords = string.Empty;
            var app_config = app_context.AppConfig;
            // This entry's name is compared with "Admin" after login to grant full access, so the
            // two strings must stay identical.
            var admin_user = new UserIdentity { Name = "Admin", Password = app_config.AdminPassword };
            var this_module_state = app_config.ModuleState;
            ModulePasswordState module_state_mask = 0;

            switch (access_type)
            {
                case AccessTypes.AppAccess:
                    ldap_login = app_config.LDAPLogin;

                    if (!ldap_login)
                    {
                        // build list of users base on local, POP and Admin
                        // check if job buttons' interface is active or autostart is set to a job button
                        if ((app_config.UseJobButtonInterface && app_context.Startup.AutoStart.Action == global::PriraTor.Core.StartupAndExit.AutoStartActions.NoAction) ||
                            (app_context.Startup.AutoStart.Action == global::PriraTor.Core.StartupAndExit.AutoStartActions.LaunchJobButton && app_context.Startup.AutoStart.JobButtonIndex > -1 && app_context.License.IsValid))
                        {
                            // With a job button start the admin entry is offered alongside the
                            // local users.
                            user_names.Add(admin_user);
                        }

                        
                        //attempt to split local POP password list
                        var local_users = (app_config.LocalLogins ?? string.Empty).Split(';').ToList();
                        // Passwords are cut to the user count, and the padding below fills the
                        // rest with blanks, so each user index has a password. For example, three
                        // users and one password give two empty passwords.
                        var local_passwords = app_config.LocalPasswords?.Value?.Split(';').Take(local_users.Count).ToList() 
                                              ?? new List<string>();
                        
                        // Padding is zero when the lists already match in length, since Take never
                        // yields more items than there are users.
                        local_passwords.AddRange(Enumerable.Repeat(string.Empty, local_users.Count - local_passwords.Count));
                        
                        var local_email_addresses = (app_config.LocalEmailAddresses ?? string.Empty).Split(';').Take(local_users.Count).ToList();
                        // Email addresses are padded the same way so the index lookup below cannot
                        // go out of range.
                        local_email_addresses.AddRange(Enumerable.Repeat(string.Empty, local_users.Count - local_email_addresses.Count));
                        
                        user_names.AddRange(Enumerable.Range(0, local_users.Count).Select(i => new UserIdentity
                        {
                            Name = local_users[i],
                            Password = local_passwords[i],
                            Email = local_email_addresses[i]
                        }));
                    }
                    // With LDAP on, the local list stays empty because LdapUserLogin prompts on
                    // its own.
                    break;

                case AccessTypes.AppExit:
                case AccessTypes.KioskAdmin:
                    // allow these access types if kiosk mode is disabled
                    if (app_config.KioskMode == KioskModes.Standard)
                        return true;
                    // include admin password in login required
                    user_names.Add(admin_user);
                    // add access types to bit mask
                    access_type = AccessTypes.AppExit | AccessTypes.KioskAdmin;
                    // One kiosk admin login unlocks both exit and kiosk admin, because this
                    // widened value is what is stored in LoggedOnTo.
                    break;

                case AccessTypes.WorkstationAdmin:
                    // include admin password in login required
                    user_names.Add(admin_user);
                    break;

                case AccessTypes.Jobs:
                    module_state_mask = ModulePasswordState.Jobs;
                    caption = "Job User";
                    passwords = app_config.ScanPassword;
                    break;

                case AccessTypes.Kfi:
                    module_state_mask = ModulePasswordState.KfiKeying;
                    caption = "KFI User";
                    passwords = app_config.KfiPassword;
                    break;

                case AccessTypes.Upload:
                    module_state_mask = ModulePasswordState.Upload;
                    caption = "Upload User";
                    passwords = app_config.UploadPassword;
                    break;

                case AccessTypes.Routing:
                    module_state_mask = ModulePasswordState.DocumentRouting;
                    caption = "Routing User";
                    passwords = app_config.RoutingPassword;
                    break;

                case AccessTypes.Reporting:
                    module_state_mask = ModulePasswordState.Reporting;
                    caption = "Reporting User";
                    passwords = app_config.ReportingPassword;
                    break;
            }

            // this stops prompting for pop user unless pop authentication is required
            if (module_state_mask != ModulePasswordState.None)
            {
                // The module password entry is only offered when the module is not guarded by the
                // admin password; its name is always empty.
                if ((this_module_state & module_state_mask) != module_state_mask)
                    user_names.Add(new UserIdentity { Name = names, Password = passwords });

                // always allow the admin password to be used
                user_names.Add(admin_user);
            }

            UserIdentity authorised_user;

            if (ldap_login)
            {
                result = LdapUserLogin.EnterPassword(app_context, owner, "Enter your Domain Login and Password",
                    app_config.LDAPHostPort, app_config.LDAPHost2Port, app_config.LDAPBaseDN, 3, out authorised_user, out user_cancelled, 
                    logger);
            }
            else
            {
                // The dialog is disposed after use; the 3 passed in is the same value as in the
                // LDAP call.
                using (var password_box = new UI.WinForms.Password_Dialog(app_context, logger))
                {
                    result = password_box.EnterPasswords(owner, user_names, caption, 3,
                        (app_config.KioskMode != KioskModes.Standard), true,
                        out authorised_user, out user_cancelled);
                }
            }

            // When authorised_user is null after a successful result, the Clone call below would
            // throw.
            if (result)
            {
                // don't reset user if already logged on
                if (IsLoggedOn)
                    LoggedOnTo |= access_type;
                else
                {
                    // update application user parameters
                    app_context.CurrentUser = authorised_user.Clone();
                    
                    // add access types to bit mask
                    LoggedOnTo |= access_type;

                    //never allow app user to be forcibly logged out
                    CanLogOut = true;
                    // LDAP users are never treated as admin, even when they are named "Admin".
                    var is_admin_user = !ldap_login && authorised_user.Name == "Admin";
                    UpdateLoggedOnStatus(is_admin_user, app_config.ModuleState);
                }
            }

            return result;
        }

        /// <summary>
        /// Resets all access so the next ApplyForAccess prompts again, and replaces the user with
        /// an empty identity.
        /// </summary>
        public void LogOut(AppContext app_context)
        {
            CanLogOut = false;
            // clear login mask
            LoggedOnTo = AccessTypes.None;
            // clear the app level username
            app_context.CurrentUser = new UserIdentity();
        }
    }
}
