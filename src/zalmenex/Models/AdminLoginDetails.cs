using System;
using System.IO;
using System.Linq;
using System.Text;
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

        /// <summary>
        /// Changes the user's password in Web.config, and nothing else there; false when Web.config
        /// holds no such user.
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
            // The change restarts the application, so Web.config is replaced in one step, never
            // written in place.
            string saved = path + ".new";
            using (var writer = new StreamWriter(saved, false, new UTF8Encoding(false)))
            {
                config.Save(writer);
            }
            File.Replace(saved, path, null);
            return true;
        }
    }
}
