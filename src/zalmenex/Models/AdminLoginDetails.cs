using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Xml;

namespace zalmenex.Models
{
    /// <summary>
    /// The administrator's sign-in; the credentials live in Web.config's forms authentication.
    /// </summary>
    public class AdminLoginDetails
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        private const string ChangedConfigKey = "AdminLoginDetails.ChangedConfig";

        /// <summary>
        /// Changes the user's password, and nothing else, in a copy of Web.config that
        /// ReplaceChangedConfig puts in place as the request ends; false when Web.config holds no
        /// such user.
        /// </summary>
        public static bool SetPassword(string userName, string newPassword)
        {
            string path = HostingEnvironment.MapPath("~/Web.config");
            var config = new XmlDocument { PreserveWhitespace = true };
            config.Load(path);
            XmlElement user = config.SelectNodes("/configuration/system.web/authentication/forms/credentials/user")
                .Cast<XmlElement>()
                .FirstOrDefault(u => string.Equals(u.GetAttribute("name"), userName, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                return false;
            }
            user.SetAttribute("password", newPassword);
            string saved = path + ".new";
            using (var writer = new StreamWriter(saved, false, new UTF8Encoding(false)))
            {
                config.Save(writer);
            }
            HttpContext.Current.Items[ChangedConfigKey] = saved;
            return true;
        }

        /// <summary>
        /// Puts the Web.config that SetPassword changed in place, in one step, as the request ends: the
        /// change restarts the application, which ends the requests it is serving.
        /// </summary>
        public static void ReplaceChangedConfig(HttpContext context)
        {
            var saved = context.Items[ChangedConfigKey] as string;
            if (saved != null)
            {
                File.Replace(saved, context.Server.MapPath("~/Web.config"), null);
            }
        }
    }
}
