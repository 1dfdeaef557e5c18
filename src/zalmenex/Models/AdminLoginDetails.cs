using System;
using System.Linq;
using System.Web.Configuration;
using System.Web.Hosting;

namespace zalmenex.Models
{
    /// <summary>
    /// The administrator's sign-in; the credentials live in Web.config's forms authentication.
    /// </summary>
    public class AdminLoginDetails
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Changes the user's password in Web.config; false when Web.config holds no such user.
        /// </summary>
        public static bool SetPassword(string userName, string newPassword)
        {
            var config = WebConfigurationManager.OpenWebConfiguration(HostingEnvironment.ApplicationVirtualPath);
            var section = (AuthenticationSection)config.GetSection("system.web/authentication");
            FormsAuthenticationUser user = section.Forms.Credentials.Users.Cast<FormsAuthenticationUser>()
                .FirstOrDefault(u => string.Equals(u.Name, userName, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                return false;
            }
            user.Password = newPassword;
            config.Save();
            return true;
        }
    }
}
