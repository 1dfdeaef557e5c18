/*
 * Base MVC controller that creates one DAL per controller instance on first use, exposes it to
 * views through ViewBag.Dal and disposes it with the controller. It also offers a JSON helper that
 * turns off response caching.
 */
using System.Web;
using System.Web.Mvc;

using System.Text;
using zalmenex.Models.DataAccessLayer;
using Microsoft.SqlServer.Management.Smo;

namespace zalmenex.Utils
{
    public class BaseController : Controller
    {
        private DAL _dal;
        public DAL Dal
        {
            get
            {
                if (_dal == null)
                {
                    ViewBag.Dal = _dal = new Models.DataAccessLayer.DAL();
                }
                return _dal;
            }
        }

        /// <summary>
        /// Only a DAL created through Dal is disposed; setting the field to null means a later Dal
        /// access builds a fresh one.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _dal != null)
            {
                _dal.Dispose();
                _dal = null;
            }
            base.Dispose(disposing);
        }

        protected JsonResult ToJson(object obj)
        {
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            // Sent as UTF-8 text/plain and allowed for GET requests; the NoCache header stops
            // browsers and proxies from reusing an earlier response.
            return this.Json(obj, "text/plain", System.Text.Encoding.UTF8, JsonRequestBehavior.AllowGet);
        }
    }
}
