using System.Collections.Generic;
using System.IO;
using System.Linq;
using zalmenex.Models.DataAccessLayer;
using zalmenex.Utils;

namespace zalmenex.Models
{
    /// <summary>
    /// Builds the object tree of a database: the root folders and a leaf for each table, view,
    /// stored procedure and function. Subclasses give the shape of the nodes.
    /// </summary>
    public abstract class BrowserTreeBackendBase
    {
        private readonly BaseController _parentController;

        protected BrowserTreeBackendBase(BaseController parentController)
        {
            _parentController = parentController;
        }

        protected DAL Dal
        {
            get { return _parentController.Dal; }
        }

        public abstract object RootFolders(string server, string database, bool loadAll = false);

        protected abstract object NewObjectLeaf(string schema, string name, string icon);

        public object[] Tables()
        {
            return Leaves(Dal.GetTablesList(), "table");
        }

        public object[] Views()
        {
            return Leaves(Dal.GetViewsList(), "view");
        }

        public object[] StoredProcedures()
        {
            return Leaves(Dal.GetStoredProceduresList(), "procedure");
        }

        public object[] Functions()
        {
            return Leaves(Dal.GetFunctionsList(), "function");
        }

        /// <summary>
        /// The URL of an image under Content/Images; a name without extension is a PNG.
        /// </summary>
        protected static string ImageUrl(string name)
        {
            return AppContext.UrlImages(Path.HasExtension(name) ? name : name + ".png");
        }

        private object[] Leaves(List<KeyValuePair<string, string>> objects, string icon)
        {
            // Each pair is schema and name, as the DAL lists give them.
            return objects.Select(o => NewObjectLeaf(o.Key, o.Value, ImageUrl(icon))).ToArray();
        }
    }
}
