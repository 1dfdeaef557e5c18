/*
 * Signs the user in to a SQL Server instance. On GET it signs in at once with the API account when
 * the license is not Enterprise and those credentials authenticate. Otherwise it shows the form,
 * prefilled from the LastLogin cookie, after dropping any cached connection for a given server and
 * database. On POST it tests the connection with a short timeout, saves server, user,
 * authentication type and database in the LastLogin cookie for ten days, and redirects to the
 * explorer. ListDatabases lets the form fetch database names as JSON, returning failures in an
 * Error field.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Security.Principal;
using System.Collections.Generic;
using zalmenex.Utils;
using Microsoft.SqlServer.Management.Common;
using DAL = zalmenex.Models.DataAccessLayer.DAL;

namespace zalmenex.Controllers
{
    public class LoginController : Utils.BaseController
    {
        [HttpGet]
        public ActionResult Index(string LicenseError, string Server, string Database)
        {
            if (!LicenseManager.GetInstance().GetLicense().IsEnterprise() &&
                FormsAuthentication.Authenticate(Consts.ApiLogin, Consts.ApiPwd))
            {
                // The auth cookie is not persistent, so the automatic sign-in lasts only for the
                // browser session.
                FormsAuthentication.SetAuthCookie(Consts.ApiLogin, false);
                return RedirectToAction("Index", Consts.ApiLogin, new {fromLogin = true});
            }

            PopulateViewData();
            if (!String.IsNullOrEmpty(Server) && !String.IsNullOrEmpty(Database))
            {
                // Both server and database must be present, otherwise no cached connection is
                // removed.
                RemoveCachedConnection(Server, Database);
            }

            if (LicenseError != null)
            {
                ViewBag.LicenseError = LicenseError;
            }
            return View();
        }

        private void PopulateViewData()
        {
            // With the cookie, the form repeats the last successful login apart from the database,
            // which is stored but not copied here. Without it, the form falls back to the default
            // server and the Windows identity the process runs as.
            var cookie = Request.Cookies["LastLogin"];
            if (cookie != null)
            {
                ViewData[Consts.Server] = cookie[Consts.Server];
                ViewData[Consts.UserName] = cookie[Consts.UserName];
                ViewData[Consts.AuthenticationType] = cookie[Consts.AuthenticationType];
            }
            else
            {
                ViewData[Consts.Server] = Utils.AppContext.DefaultSqlServer;
                ViewData[Consts.UserName] = WindowsIdentity.GetCurrent().Name;
            }
        }

        [HttpPost]
        public ActionResult Index(string Server, string UserName, string Password, string Authentication, string Database,
                                  string LicenseError)
        {

            // A posted LicenseError redisplays the form with that message and attempts no
            // connection.
            if (LicenseError != null)
            {
                PopulateViewData();
                ViewBag.LicenseError = LicenseError;
                return View();
            }

            if (Server == null)
            {

                ViewBag.LicenseError = @"true";
                return View();
            }


            ServerConnection connection = DAL.GetConnection(Server, Authentication, UserName, Password);
            if (Database != null)
            {
                // A null Database leaves the connection's default database in place.
                connection.DatabaseName = Database;
            }

            try
            {
                // Two seconds lets an unreachable server fail quickly instead of holding the
                // request.
                connection.ConnectTimeout = 2;
                connection.Connect();
                Utils.AppContext.GetSessionConnectionInfo();

            }
            catch (Exception ex)
            {
                // The connection error reaches the view through the same LicenseError slot the GET
                // action fills.
                ViewData["LicenseError"] = ex.Message;
                return View();
            }
            finally
            {
                // The connection only proves the credentials, so it is closed on both success and
                // failure.
                connection.Disconnect();
            }

            // An existing cookie is reused, so every successful login overwrites its values and
            // pushes its expiry ten days out again.
            var cookie = Request.Cookies["LastLogin"];
            if (cookie == null)
            {
                cookie = new HttpCookie("LastLogin");
            }
            cookie.Expires = DateTime.Now.AddDays(10);
            cookie[Consts.Server] = Server;
            cookie[Consts.UserName] = UserName;
            cookie[Consts.AuthenticationType] = Authentication;
            cookie[Consts.Database] = Database;
            Response.Cookies.Add(cookie);

            string url = Url.Action("Index", "Explorer",
                                    new {server = Server, database = Database});
            Response.Redirect(url);

            return View();

        }

        [HttpPost]
        public JsonResult ListDatabases(string Server, string UserName, string Password, string Authentication)
        {
            List<string> databases = null;
            string error = null;
            try
            {
                databases = DAL.ListDatabases(Server, UserName, Password, Authentication);

            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            // Exactly one of Databases and Error is set. Databases is null after a failure and
            // Error is null on success, and caching is turned off so each request queries the
            // server again.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            return Json(new {Databases = databases, Error = error}, "application/json", System.Text.Encoding.UTF8);
        }

        private void RemoveCachedConnection(string server, string database)
        {
            Utils.AppContext.RemoveConnection(server, database);
        }
    }
}
