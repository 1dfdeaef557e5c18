/*
 * Backs the database explorer page and its tree and autocomplete requests. Index puts Dal into the
 * ViewBag for page scripts and calls AppContext.GetSessionConnectionInfo before rendering.
 * ListDbObjects maps a node id to one query on an ExplorerBrowserTreeBackend built around this
 * controller; any other id serializes null. JsTreeSearch returns the same fixed list of node ids
 * whatever arguments it gets. ListExtendedProperties streams extended property names from Dal,
 * filters them and caps the count.
 */
namespace zalmenex.Controllers
{
    using zalmenex.Models;
    using zalmenex.Models.DataAccessLayer;
    using zalmenex.Utils;
    using AppContext = zalmenex.Utils.AppContext;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Web.Mvc;

    public class ExplorerController : BaseController
    {
        // GET: /Explorer/
        [ValidationFilter]
        public ActionResult Index(string Server, string Database)
        {
            dynamic viewBag = this.ViewBag;
            viewBag.DAL = Dal; // for the time being we need to make DAL a global var in the page

            AppContext.GetSessionConnectionInfo();

            return View();
        }

        /* 
         * This api call list all items that could be in hierarchy:
         * root folders or tables or views or stored procedures or functions
         */

        public JsonResult ListDbObjects(string Server, string Database, string Id)
        {
            // Each request builds a new backend bound to this controller.
            BrowserTreeBackendBase _backendClass = new ExplorerBrowserTreeBackend(this);
            object _hierarchyStructure;

            // Only the root request uses Server and Database; the other branches call
            // parameterless methods on the backend.
            if (Id == StringTable.gm(-427194434))
            {
                _hierarchyStructure = _backendClass.RootFolders(Server, Database, false);
            }
            else if (Id == StringTable.gm(-427194442))
            {
                _hierarchyStructure = _backendClass.Tables();
            }
            else if (Id == StringTable.gm(-427194495))
            {
                _hierarchyStructure = _backendClass.Views();
            }
            else if (Id == StringTable.gm(-427194467))
            {
                _hierarchyStructure = _backendClass.StoredProcedures();
            }
            else if (Id == StringTable.gm(-427194522))
            {
                _hierarchyStructure = _backendClass.Functions();
            }
            else
            {
                // An unrecognised or null Id yields a null payload rather than an error.
                _hierarchyStructure = null;
            }

            return ToJson(_hierarchyStructure);
        }
 
        public JsonResult JsTreeSearch(string Server, string Database, string searchstring)
        {
            // The search string is not used; the same node ids come back on every call.
            string[] treeNodesWithMatches = { 
                StringTable.gm(-427194506), 
                StringTable.gm(-427194560), 
                StringTable.gm(-427194541), 
                StringTable.gm(-427194565)
            };

            return ToJson(treeNodesWithMatches);
        }

        public JsonResult ListExtendedProperties(string term, string limit)
        {
            SqlDataReader dr = Dal.GetExtendedPropertyNamesReader();
            try
            {
                // The limit defaults to 10 when absent. int.Parse throws on non-numeric text, but
                // the finally still closes the reader.
                int maxItems = 10; // maximum number of items to return

                if (!String.IsNullOrEmpty(limit))
                {
                    maxItems = int.Parse(limit);
                }

                int count = 0;
                List<String> list = new List<String>();

                while (dr.Read())
                {
                    String itemName = dr.GetString(0);

                    // Matching is a case-insensitive substring test, and a null term accepts every
                    // name. For example, with term "ab" and limit "3", the names Abc, x, cab, dab,
                    // labs yield Abc, cab, dab, and reading stops there.
                    if (term == null || itemName.ToUpper().Contains(term.ToUpper()))
                    {
                        list.Add(itemName);
                        count++;
                        // The check runs after each add, so a limit of 0 or less still returns one
                        // matching name.
                        if (count >= maxItems)
                        {
                            break;
                        }
                    }
                }

                return ToJson(list);
            }
            finally
            {
                // The reader is closed on every path, including exceptions from Parse or Read.
                dr.Close();
            }
        }
    }
}
