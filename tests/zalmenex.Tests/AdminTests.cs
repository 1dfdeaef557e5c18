/*
 * Drives the web site over HTTP through the Site helper to check the admin area: signing in with
 * the Web.config credentials, signing out, changing the password, and the licence pages. Redirects
 * are not followed, so a successful sign-in, or a page that needs one, shows up as 302 Found. The
 * password test rewrites the shipped Web.config, waits out each application restart, checks that
 * only the password attribute changed, and then sets "admin" back.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using zalmenex.Utils;
using Xunit;

namespace zalmenex.Tests
{
    public class AdminTests
    {
        [Fact]
        public void AdminSignsInWithTheWebConfigCredentialsAndOut()
        {
            using (var site = new Site())
            {
                // A refused sign-in returns the login form itself (200) with its validation
                // summary, and the admin page still redirects, so nothing was signed in.
                var refused = site.AdminLogin("wrong");
                Assert.Equal(HttpStatusCode.OK, refused.StatusCode);
                Assert.Contains("validation-summary-errors", Site.Text(refused));
                Assert.Equal(HttpStatusCode.Found, site.Get("Admin").StatusCode);

                // The right password redirects (302), and this Site's later requests are signed
                // in.
                Assert.Equal(HttpStatusCode.Found, site.AdminLogin("admin").StatusCode);
                Assert.Contains("Signed in as admin.", Site.Text(site.Get("Admin")));

                // After sign-out the admin page redirects to the login page again; only the start
                // of Location is compared, so anything after the path may vary.
                site.Get("Admin/LogOut");
                var afterSignOut = site.Get("Admin");
                Assert.Equal(HttpStatusCode.Found, afterSignOut.StatusCode);
                Assert.StartsWith("/Admin/Login", afterSignOut.Headers.Location.OriginalString);
            }
        }

        [Fact]
        public void ChangedPasswordSignsInAndTheOldOneNoLonger()
        {
            string webConfig = Path.Combine(Site.Root, "src", "zalmenex", "Web.config");
            string shipped = File.ReadAllText(webConfig);
            using (var site = new Site())
            {
                site.AdminLogin("admin");
                // A new password whose repeat differs is refused, and so is a correct new password
                // given with a wrong old one; neither may touch Web.config, which the later
                // comparison checks.
                Assert.Contains("validation-summary-errors", Site.Text(site.Post("Admin/ChangePassword",
                    "oldPassword", "admin", "newPassword", "one", "newPasswordRepeat", "two")));
                Assert.Contains("validation-summary-errors", Site.Text(site.Post("Admin/ChangePassword",
                    "oldPassword", "wrong", "newPassword", Consts.ApiPwd, "newPasswordRepeat", Consts.ApiPwd)));
                Assert.Contains("The password has been changed.", Site.Text(site.Post("Admin/ChangePassword",
                    "oldPassword", "admin", "newPassword", Consts.ApiPwd, "newPasswordRepeat", Consts.ApiPwd)));
            }
            // The changed Web.config restarts the application; a request sent before it does is lost.
            Thread.Sleep(2000);
            // Only the password changes in Web.config; all else the site needs stays as it was.
            Assert.Equal(shipped.Replace("password=\"admin\"", "password=\"" + Consts.ApiPwd + "\""), File.ReadAllText(webConfig));
            using (var site = new Site())
            {
                // After the restart the old password gets the form back (200) and the new one
                // redirects (302), so the change took effect.
                Assert.Equal(HttpStatusCode.OK, site.AdminLogin("admin").StatusCode);
                Assert.Equal(HttpStatusCode.Found, site.AdminLogin(Consts.ApiPwd).StatusCode);
            }
            using (var site = new Site())
            {
                // While the API login authenticates, the login page hands on to its controller.
                var login = site.Get("Login");
                Assert.Equal("/" + Consts.ApiLogin + "?fromLogin=True", login.Headers.Location.OriginalString);
                // Back to the password the other tests sign in with.
                Assert.Contains("The password has been changed.", Site.Text(site.Post("Admin/ChangePassword",
                    "oldPassword", Consts.ApiPwd, "newPassword", "admin", "newPasswordRepeat", "admin")));
            }
            // The second rewrite restarts the application again, so the test waits before
            // requiring the file to equal the shipped text exactly.
            Thread.Sleep(2000);
            Assert.Equal(shipped, File.ReadAllText(webConfig));
        }

        [Fact]
        public void LicenceDetailsShowThisComputerAndNoValidLicence()
        {
            using (var site = new Site())
            {
                site.AdminLogin("admin");
                string page = Site.Text(site.Get("Admin/LicenseDetails"));
                // The computer id is four dash-separated groups of four upper-case hex digits, and
                // with no licence installed the page reports it as not valid.
                Assert.Matches(new Regex(@"<th>Computer id</th><td>[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}</td>"), page);
                Assert.Contains("<th>Valid</th><td>No</td>", page);

                string block = Site.Text(site.Get("Admin/LicenseDetailsBlock"));
                Assert.StartsWith("<table class=\"doc\" id=\"license\">", block.Trim());
            }
        }

        [Fact]
        public void OnlineActivationShowsTheLicenceServersRefusal()
        {
            using (var site = new Site())
            {
                site.AdminLogin("admin");
                // The site shows the licence server's refusal as a list item on the page.
                string page = Site.Text(site.Post("Admin/Activate", "serialNumber", "ABCD-1234"));
                Assert.Contains("<li>This licence server issues no licences.</li>", page);
            }
        }

        [Fact]
        public void UploadedLicenceFileIsRefused()
        {
            using (var site = new Site())
            {
                site.AdminLogin("admin");
                var form = new MultipartFormDataContent();
                // The file is posted as the licenseFile form field with a file name; the page must
                // show an error list, and the licence details must still say not valid.
                form.Add(new StringContent("<License><Licensee>Someone</Licensee><Edition>Enterprise</Edition><Signature>AAAA</Signature></License>"), "licenseFile", "license.xml");
                string page = Site.Text(site.Post("Admin/ActivateOffline", form));
                // Carriage returns are dropped first, so the check holds whether the view uses
                // CRLF or LF line ends.
                Assert.Contains("<ul class=\"error\">\n    <li>", page.Replace("\r", ""));
                Assert.Contains("<th>Valid</th><td>No</td>", Site.Text(site.Get("Admin/LicenseDetails")));
            }
        }
    }
}
