/*
 * Runs a retry loop of password prompts and accepts either a built-in Admin account, checked
 * against the configured password, or directory credentials. For directory logins, EnterPassword
 * tries LoginViaLdap on the primary host and then on the secondary host. LoginViaLdap uses
 * AuthenticateUser to bind and then reads the user's mail attribute into a new UserIdentity.
 * Failures are logged and shown to the user, and no exception leaves EnterPassword.
 */
using System;
using System.DirectoryServices;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Common
{
    //
    // Useful Methods for Logging in with LDAP
    // './Control Panel/Admin Tools/Active Directory Users and Computers' is a good tool for finding out how to configure and what to configure in here
    //
    internal static class LdapUserLogin
    {
        //Show the password window via a modal dialog, allowing up to max_retries attempts
        internal static bool EnterPassword(AppContext app_context, IWin32Window owner, string form_caption, string hostname_and_port, string secondary_hostname_and_port, string base_dn, int max_retries, out UserIdentity logged_in_user, out bool user_cancelled, ILogger logger)
        {
            // If max_retries is 0 or less, no prompt appears and the method returns false with
            // user_cancelled still false.
            bool login_ok = false;
            logged_in_user = null;
            user_cancelled = false;

            try
            {
                //seed it with blanks
                var user_identity = new UserIdentity() { Name = string.Empty, Password = String.Empty };
                for (var i = 0; i < max_retries; i++)
                {
                    // The same user_identity is passed in on every attempt, so values entered in
                    // the previous attempt are read back after each prompt. The dialog is disposed
                    // before they are checked.
                    using (var password_window = new Password_Dialog(app_context, logger))
                    {
                        if (password_window.ShowSimplePasswordPrompt(owner, form_caption, user_identity) ==
                            DialogResult.Cancel)
                        {
                            user_cancelled = true;
                            // Cancel ends the whole loop at once, even if retries remain, and
                            // logged_in_user stays null.
                            return false;
                        }
                    }

                    // Blank input uses up one retry without contacting the directory.
                    if (String.IsNullOrEmpty(user_identity.Name) || String.IsNullOrEmpty(user_identity.Password))
                    {
                        LoggingNotification.LogWarningAndShowUser("User name and password must not be blank", "Login Failed");
                    }
                    else if (String.Equals(user_identity.Name, "Admin", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The Admin name is matched without regard to case, but the password
                        // comparison is exact. On success the caller gets the prompt's own
                        // identity object, with no Email set.
                        if (user_identity.Password == app_context.AppConfig.AdminPassword)
                        {
                            login_ok = true;
                            logged_in_user = user_identity;
                            break;
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("Invalid Admin Password", "Login Failed");
                        }

                    }
                    else
                    {
                        // Records which host produced error_message, so that the warning names the
                        // last host tried.
                        var attempted_host = 1;
                        login_ok = LoginViaLdap(hostname_and_port, base_dn, user_identity.Name, user_identity.Password,
                            out logged_in_user, out var error_message, logger);
                        // The secondary host is tried only after the primary fails. Its error
                        // replaces the primary's.
                        if (!login_ok && !String.IsNullOrEmpty(secondary_hostname_and_port))
                        {
                            attempted_host = 2;
                            login_ok = LoginViaLdap(secondary_hostname_and_port, base_dn, user_identity.Name,
                                user_identity.Password, out logged_in_user, out error_message, logger);
                        }

                        if (login_ok)
                        {
                            break;
                        }
                        else
                        {
                            // When LoginViaLdap failed before reaching AuthenticateUser,
                            // error_message is empty and only the host number is shown.
                            LoggingNotification.LogWarningAndShowUser($"Failed to authenticate against LDAP Host {attempted_host}\n{error_message}", "Login Failed");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An unexpected exception ends the retries and returns whatever login_ok held at
                // that point.
                logger.LogError("{ex}", e);
            }

            return login_ok;
        }


        //Perform the LDAP user authentication andextraction of User Details - may be reused for future logons - this avoiding to reentering the username and password
        private static bool LoginViaLdap(string hostname_and_port, string base_dn, string ldap_user_name, string ldap_password, out UserIdentity user_identity, out string error_message, ILogger logger)
        {
            var userLoginOK = false;
            user_identity = null;
            error_message = String.Empty;
            try
            {
                // The same path serves both the bind and the email lookup below.
                var dn_path = LdapPathBuilder.Build (hostname_and_port, base_dn);

                if (AuthenticateUser(dn_path, ldap_user_name, ldap_password, out error_message, logger))
                {
                    logger.LogInformation("Authentication was successful");

                    // Password authentication passed, now go off and try and detect things like account group membership
                    user_identity = new UserIdentity
                    {
                        Name = ldap_user_name,
                        Password = ldap_password,
                        Email = AdAccountPropertyQuery.Execute(ldap_user_name, ldap_password, dn_path, "mail", logger)
                    };

                    // The comparison with "-" treats that value from AdAccountPropertyQuery as "no
                    // address". The login still succeeds.
                    if (user_identity.Email == "-")
                    {
                        logger.LogWarning("User does not have an email address specified in the AD");
                    }
                    else
                    {
                        logger.LogInformation("User email address = " + user_identity.Email);
                    }

                    userLoginOK = true;
                }
                else
                {
                    logger.LogInformation("Logon authentication failed: " + error_message);
                }


            }
            catch (Exception e)
            {
                logger.LogError("{ex}", e);
            }

            if (userLoginOK)
            {
                return true;
            }
            else
            {
                // Resets the identity so that an exception thrown after it was built, such as
                // during the email lookup, never returns a half-filled user.
                user_identity = null; 
                return false;
            }
        }
        
        // Called by the LoginViaLdap method
        //Attempt to authenticate the user against the directory, returning ok or not. Logs results. 
        private static bool AuthenticateUser(string dn_path, string user_name, string password, out string error_message, ILogger logger)
        {
            var ok = false;
            error_message = String.Empty;
            try
            {
                //check the passed user credentials and see if they authenticate with the domain
                logger.LogInformation("Authenticating user " + user_name + " on " + dn_path);

                // Secure authentication uses the supplied user name and password to bind to the
                // path.
                using (DirectoryEntry dir = new DirectoryEntry(dn_path, user_name, password, AuthenticationTypes.Secure))
                {
                    // DirectoryEntry binds lazily, so RefreshCache forces the bind. Bad
                    // credentials or an unreachable host throw here.
                    dir.RefreshCache();
                    logger.LogInformation("Authentication was successful");
                    ok = true;
                }
            }
            catch (Exception e)
            {
                logger.LogError("{ex}", e);
                // The exception message becomes the text that EnterPassword shows to the user.
                error_message = e.Message;
                ok = false;
            }

            return ok;
        }


    }
}
