using System;
using System.Linq;
using System.Text;
using System.Web.Hosting;
using System.Xml;
using System.Xml.Linq;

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
        /// Changes the user's password in Web.config, leaving the rest of the file as it is; false
        /// when Web.config holds no such user.
        /// </summary>
        public static bool SetPassword(string userName, string newPassword)
        {
            string path = HostingEnvironment.MapPath("~/Web.config");
            XDocument config = XDocument.Load(path, LoadOptions.PreserveWhitespace);
            XElement user = config.Descendants("credentials").Elements("user")
                .FirstOrDefault(u => string.Equals((string)u.Attribute("name"), userName, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                return false;
            }
            user.SetAttributeValue("password", newPassword);
            using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                config.Save(writer);
            }
            return true;
        }
    }
}
