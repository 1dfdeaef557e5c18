/*
 * Configures the MVC application at startup by registering areas, a global error-handling filter,
 * the default route and an extra view engine for export templates. After each request it passes
 * the context to AdminLoginDetails.ReplaceChangedConfig. It also holds a method that uses
 * reflection to clear a flag bit in the runtime's http and https URI parsers. That method then
 * compares two URIs that differ only by a trailing slash, before and after the change.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

using zalmenex.Models;
using zalmenex.Models.Export;

using Microsoft.SqlServer.Management.Smo;

namespace zalmenex
{
    // Note: For instructions on enabling IIS6 or IIS7 classic mode, 
    // visit http://go.microsoft.com/?LinkId=9394801

    public class MvcApplication : System.Web.HttpApplication
    {
        public MvcApplication()
        {
        }

        public static void RegisterRoutes(RouteCollection routes)
        {
            // Keeps requests for .axd resources out of MVC routing so their own handlers serve
            // them; the {*pathInfo} catch-all also covers any trailing path after the resource
            // name.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // With these defaults, "/" goes to the Explorer controller's Index action, and
            // "/Explorer/Details/5" gives controller Explorer, action Details and id "5".
            routes.MapRoute(
                "Default",                                              // Route name
                "{controller}/{action}/{id}",                           // URL with parameters
                new { controller = "Explorer", action = "Index", id = UrlParameter.Optional }  // Parameter defaults
            );

        }

        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            // Applies to every action, so an unhandled exception renders the Error view when
            // custom errors are enabled.
            filters.Add(new HandleErrorAttribute());
        }

        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();

            RegisterGlobalFilters(GlobalFilters.Filters);
            RegisterRoutes(RouteTable.Routes);

            // Appended after the built-in engines, so it is asked for a view only when the earlier
            // engines find none.
            ViewEngines.Engines.Add(new ExportTemplatesViewEngine());
        }

        /// <summary>
        /// Runs at the end of every request, including requests that ended in an error.
        /// </summary>
        protected void Application_EndRequest()
        {
            AdminLoginDetails.ReplaceChangedConfig(Context);
        }

        #region fix slashes
        protected void FixTheSlashIssue()
        {
            string uriWithSlashes = "http://google.pl/test/";
            string uriWithNoSlashes = "http://google.pl/test";

            
            string u1 = new Uri(uriWithSlashes).ToString();
            string u2 = new Uri(uriWithNoSlashes).ToString();
            bool b = new Uri(uriWithSlashes) == new Uri(uriWithNoSlashes);

            // The parser internals are reached by reflection; if either member is not found, the
            // loop is skipped and only the comparison below runs.
            var getSyntax = typeof(UriParser).GetMethod("GetSyntax", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var flagsField = typeof(UriParser).GetField("m_Flags", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (getSyntax != null && flagsField != null)
            {
                foreach (string scheme in new[] { "http", "https" })
                {
                    UriParser parser = (UriParser)getSyntax.Invoke(null, new object[] { scheme });
                    if (parser != null)
                    {
                        // The flag value is read and written back only when the bit is set, so a
                        // parser that already lacks it is left unchanged.
                        int flagsValue = (int)flagsField.GetValue(parser);
                        // Clear the CanonicalizeAsFilePath attribute
                        if ((flagsValue & 0x1000000) != 0)
                            flagsField.SetValue(parser, flagsValue & ~0x1000000);
                    }
                }
            }

            string x1 = new Uri(uriWithSlashes).ToString();
            string x2 = new Uri(uriWithNoSlashes).ToString();
            b = new Uri(uriWithSlashes) == new Uri(uriWithNoSlashes);
            // The exception message joins the four strings produced before and after the change,
            // so the two forms of each URI can be compared.
            if (b)
            {
                throw new Exception(u1 + x1 + u2 + x2);
            }
        }
        #endregion
    }
}
