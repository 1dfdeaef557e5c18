/*
 * Serves the admin pages: forms-authentication sign-in, password change and sign-out, plus license
 * display and activation. Credentials are checked with FormsAuthentication.Authenticate, and a
 * successful login sets a non-persistent auth cookie that the [Authorize] actions rely on. License
 * activation has three entry points: the licensing SOAP service, an uploaded XML file, or posted
 * license text. All three feed into VerifyLicense, which writes a valid license to the license
 * file path and then clears LicenseManager's cached copy, so the next GetOrCreateLicense reads the
 * new file. Activation errors build up in ModelState, and an empty ModelState decides between
 * redirecting and re-rendering the view.
 */
namespace zalmenex.Controllers
{
    using zalmenex.LicensingWS;
    using zalmenex.Models;
    using zalmenex.Models.DataAccessLayer;
    using zalmenex.Utils;
    using zalmenex.ViewModels;
    using System;
    using System.IO;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Security;
    using System.Xml.Linq;

    public class AdminController : BaseController
    {
        //
        // GET: /Admin/
        [Authorize]
        public ActionResult Index()
        {
            return View();
        }
         

        [HttpGet]
        public ActionResult Login()
        {
            // The GET form starts pre-filled with string-table values instead of blank fields.
            AdminLoginDetails loginDetails = new AdminLoginDetails { UserName = StringTable.gm(-427195995), Password = StringTable.gm(-427195983) };
            return View(loginDetails);
        }

        [HttpPost]
        public ActionResult Login(AdminLoginDetails adminLoginDetails)
        {
            // On success the cookie is session-only (false) and the user is redirected; on failure
            // the posted details go back to the view so the form keeps what was typed.
            if (FormsAuthentication.Authenticate(adminLoginDetails.UserName, adminLoginDetails.Password))
            {
                FormsAuthentication.SetAuthCookie(adminLoginDetails.UserName, false);
                return RedirectToAction(StringTable.gm(-427196018));
            }
            ModelState.AddModelError(string.Empty, StringTable.gm(-427196006));
            return View(adminLoginDetails);
        }


        [HttpGet, Authorize]
        public ActionResult ChangePassword()
        {
            return View();
        }

        [HttpPost, Authorize]
        public ActionResult ChangePassword(string oldPassword, string newPassword, string newPasswordRepeat)
        {
            // Both checks return before SetPassword is reached, so a wrong old password or a
            // mismatched repeat never changes anything.
            if (!FormsAuthentication.Authenticate(User.Identity.Name, oldPassword))
            {
                ModelState.AddModelError(string.Empty, StringTable.gm(-427196045));
                return View();
            }
            if (newPassword != newPasswordRepeat)
            {
                ModelState.AddModelError(string.Empty, StringTable.gm(-427196070));
                return View();
            }

            try
            {
                // A false result only adds an error, and any exception becomes a model error, so
                // every path after the checks re-renders the same view.
                if (!AdminLoginDetails.SetPassword(User.Identity.Name, newPassword))
                {
                    ModelState.AddModelError(string.Empty, StringTable.gm(-427196109));
                }
                dynamic sessionVars = ViewBag;
                sessionVars.ZinEncryptionKey = StringTable.gm(-427196192);
            }
            catch (Exception e)
            {
                ModelState.AddModelError(string.Empty, StringTable.gm(-427196212) + e.Message + StringTable.gm(-427196250) + e.StackTrace);
            }

            return View();
        }

        public ActionResult LogOut()
        {
            FormsAuthentication.SignOut();
            // SignOut removes the forms-auth cookie before the redirect, so the next [Authorize]
            // request needs a new login.
            return Redirect(StringTable.gm(-427196233));
        }

        [Authorize]
        public ActionResult LicenseDetails(bool firstStart = false)
        {
            return View(CreateLicenseVM(LicenseManager.GetInstance().GetOrCreateLicense(), firstStart));
        }

        [Authorize]
        public ActionResult LicenseDetailsBlock()
        {
            // Caching is disabled so the partial reflects the license as it is now, for example
            // straight after an activation has cleared the cached one.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);

            LicenseInfo license = LicenseManager.GetInstance().GetOrCreateLicense();

            return PartialView(StringTable.gm(-427196274), CreateLicenseVM(license, false));
        }

        /// <summary>
        /// Fills the view model from the license plus this machine's computer id; firstSetup only
        /// passes through to the view.
        /// </summary>
        private static ZalmeNexLicenseVM CreateLicenseVM(LicenseInfo license, bool firstSetup)
        {
            var vm = new ZalmeNexLicenseVM();
            
            vm.ComputerId = LicenseBase.GetComputerId();
            vm.ExpiryDate = license.GetExpiryDate();
            vm.LicenseeName = license.GetLicenseeName();
            vm.SessionLimit = license.GetSessionLimit();
            vm.IsValid = license.IsValid();
            vm.FirstStart = firstSetup;
            return vm;
        }

        [Authorize]
        public ActionResult Activate(string serialNumber)
        {
            LicensingSoapClient client = new LicensingSoapClient();
            try
            {
                string computerId = LicenseBase.GetComputerId();

                // The service is asked for a license bound to this machine's computer id. A null
                // ErrorMessages is treated as success, and only then are the file contents
                // checked.
                LicensingResult result = client.GetLicenseFile(serialNumber, computerId);

                if (result.ErrorMessages == null)
                {
                    // A missing file or one that fails verification produces one generic error;
                    // service errors are instead added one by one.
                    if (result.FileContents == null || !VerifyLicense(result.FileContents))
                    {
                        ModelState.AddModelError(string.Empty, StringTable.gm(-427196309));
                    }
                }
                else
                {
                    foreach (string error in result.ErrorMessages)
                    {
                        ModelState.AddModelError(string.Empty, error);
                    }
                }
            }
            catch (Exception e)
            {
                ModelState.AddModelError(string.Empty, e);
            }

            // ModelState is valid only when none of the branches above, including the catch, added
            // an error.
            if (ModelState.IsValid)
            {
                return RedirectToAction(StringTable.gm(-427196341));
            }

            return View(StringTable.gm(-427196341), LicenseManager.GetInstance().GetOrCreateLicense());
        }

        [HttpPost]
        public ActionResult ActivateOffline(HttpPostedFileBase licenseFile)
        {
            try
            {
                LicenseFile lic = new LicenseFile();
                // The upload is parsed as XML directly from the request stream; a missing upload
                // or malformed XML throws here and ends up as a model error.
                lic.Load(XDocument.Load(licenseFile.InputStream));

                if (!VerifyLicense(lic))
                {
                    ModelState.AddModelError(string.Empty, StringTable.gm(-427196322));
                }
            }
            catch (Exception e)
            {
                ModelState.AddModelError(string.Empty, e);
            }

            if (ModelState.IsValid)
            {
                return RedirectToAction(StringTable.gm(-427196341));
            }

            return View(StringTable.gm(-427196341));
        }

        /// <summary>
        /// Parses the license text, then applies the same check-and-save as the file overload.
        /// </summary>
        private static bool VerifyLicense(string licText)
        {
            LicenseFile lic = new LicenseFile();
            lic.LoadFromString(licText);

            return VerifyLicense(lic);
        }

        private static bool VerifyLicense(LicenseFile licence)
        {
            // An invalid license returns false before anything is written to disk.
            if (!((LicenseBase)licence).IsValid())
            {
                return false;
            }
            string licFile = LicenseManager.GetLicenseFilePath();
            FileInfo info = new FileInfo(licFile);
            // The folder is created only when the file itself is missing, so Save has a directory
            // to write into.
            if (!info.Exists)
            {
                DirectoryInfo dir = new DirectoryInfo(LicenseManager.GetLicenseFolder());
                if (!dir.Exists)
                {
                    dir.Create();
                }
            }

            // The read-only flag is cleared so Save can overwrite an existing file.
            if (info.Exists && info.IsReadOnly)
            {
                info.IsReadOnly = false;
            }
            licence.ToXml().Save(LicenseManager.GetLicenseFilePath());

            // force reload of license from disk
            LicenseManager.GetInstance().ClearLicense();
            return true;
        }

        [Authorize]
        [HttpPost]
        [ValidateInput(false)]
        public string ClientSideActivate(string licenseText)
        {
            string error = null;
            try
            {
                // A null licenseText skips verification entirely and falls through to the success
                // string.
                if (licenseText != null && !VerifyLicense(licenseText))
                {
                    error = StringTable.gm(-427196309);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            // A null error means success, and the string-table value is returned in its place.
            return error ?? StringTable.gm(-427196366);
        }
    }
}
